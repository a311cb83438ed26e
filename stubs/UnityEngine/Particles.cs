// Plain stand-in of Unity (UnityEngine): the ParticleSystem, only its play state and main module's loop flag as the
// animator behaviours use them ([visuals] brings the full data holder); it simulates and draws nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing, looping = true;
        public bool isPlaying => playing;
        public MainModule main => new MainModule(this);

        public void Play(bool withChildren = true) { foreach (ParticleSystem ps in targets(withChildren)) ps.playing = true; }
        public void Stop(bool withChildren = true) { foreach (ParticleSystem ps in targets(withChildren)) ps.playing = false; }
        ParticleSystem[] targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public bool loop { get => system.looping; set => system.looping = value; }
        }
    }
}
