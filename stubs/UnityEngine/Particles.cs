// Plain stand-in of Unity (UnityEngine): the ParticleSystem as a data holder. It keeps its main, emission and shape modules,
// its play state and the particles that the game sets; it simulates and draws nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax, curveMultiplier;
            public AnimationCurve curveMin, curveMax;
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; curveMultiplier = 1f; }
            public float constant { get => constantMax; }
            public AnimationCurve curve { get => curveMax; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct Particle
        {
            public Vector3 position, velocity;
            public float startLifetime, remainingLifetime, startSize;
            public Color32 startColor;
        }

        // the modules write through to their system, as Unity's do
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// Unity also lets duration, prewarm, simulationSpeed, startSpeed, startSize and
            /// startColor be set; here they are read-only.
            /// </summary>
            public float duration { get => ps.duration; }
            public bool prewarm { get => ps.prewarm; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
            public float simulationSpeed { get => ps.simulationSpeed; }
            public MinMaxCurve startDelay { get => ps.startDelay; set => ps.startDelay = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; }
            public MinMaxCurve startSize { get => ps.startSize; }
            public MinMaxGradient startColor { get => ps.startColor; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.shapeEnabled; set => ps.shapeEnabled = value; }
        }

        float duration = 5f, simulationSpeed = 1f;
        /// <summary>
        /// Unity starts a system on its own when playOnAwake is set, which is its default; here
        /// playing starts false and only Play sets it.
        /// </summary>
        bool prewarm, loop = true, emissionEnabled = true, shapeEnabled = true, playing, paused;
        int maxParticles = 1000, count;
        MinMaxCurve startDelay = 0f, startLifetime = 5f, startSpeed = 5f, startSize = 1f;
        MinMaxGradient startColor = Color.white;
        Particle[] particles = new Particle[0];

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public int particleCount => count;

        ParticleSystem[] targets(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var ps in targets(withChildren)) { ps.playing = true; ps.paused = false; } }
        public void Pause(bool withChildren = true) { foreach (var ps in targets(withChildren)) if (ps.playing) ps.paused = true; }
        public void Stop(bool withChildren = true) { foreach (var ps in targets(withChildren)) { ps.playing = false; ps.paused = false; } }
        public void Clear(bool withChildren = true) { foreach (var ps in targets(withChildren)) { ps.particles = new Particle[0]; ps.count = 0; } }

        // count new particles at the system's position, up to maxParticles
        public void Emit(int n)
        {
            // Unlike Unity, each new particle sits at the system's position with zero velocity and
            // takes the max constants of lifetime and size and the gradient's colour, whatever the
            // curve mode; nothing later moves or ages it.
            var p = new Particle { position = transform.position, startLifetime = startLifetime.constant, remainingLifetime = startLifetime.constant, startSize = startSize.constant, startColor = startColor.color };
            SetParticles(particles.Concat(Enumerable.Repeat(p, Mathf.Max(0, n))).ToArray());
        }

        public void SetParticles(Particle[] source) => SetParticles(source, source.Length);
        public void SetParticles(Particle[] source, int size)
        {
            count = Mathf.Clamp(size, 0, Mathf.Min(source.Length, maxParticles));
            particles = source.Take(count).ToArray();
        }
        public int GetParticles(Particle[] target)
        {
            int n = Mathf.Min(count, target.Length);
            Array.Copy(particles, target, n);
            return n;
        }
    }
}
