// Plain stand-in of Unity (UnityEngine): AudioClip and AudioSource as data holders; playing advances the source's time with the game's time, no sound is output.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f, pausedTime;
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;
        public bool isPlaying => startedAt >= 0f && (loop || clip == null || rawTime < clip.length);
        float rawTime => (Time.time - startedAt) * pitch;
        /// <summary>
        /// The time can only be read in this stub; Unity's AudioSource.time can also be set to move
        /// the playback position.
        /// </summary>
        public float time
        {
            get => startedAt >= 0f ? (clip != null && clip.length > 0f && loop ? rawTime % clip.length : Mathf.Min(rawTime, clip?.length ?? rawTime)) : pausedTime;
        }
        public void Play() { startedAt = Time.time - pausedTime / pitch; pausedTime = 0f; }
        public void Pause() { if (startedAt >= 0f) { pausedTime = time; startedAt = -1f; } }
        public void UnPause() { if (startedAt < 0f) Play(); }
        public void Stop() { startedAt = -1f; pausedTime = 0f; }
    }
}
