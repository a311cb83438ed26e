// Plain stand-in of FMOD Studio and its Unity integration (namespaces FMOD.Studio and FMODUnity): event instances and
// buses keep their playback state, pause, volume and parameter values; there are no banks and no sound is played.
// An event plays from start() until it is stopped, or until a cue lets it leave its sustain point (here: its end).
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }
    public enum STOP_MODE { ALLOWFADEOUT }

    // the instance's data, shared by every copy of its handle
    internal class EventData
    {
        public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        public bool paused, released, valid = true;
        public float volume = 1f;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void stopped()
        {
            state = PLAYBACK_STATE.STOPPED;
            if (released) valid = false;
        }
    }

    public struct EventInstance
    {
        readonly EventData data;
        internal EventInstance(EventData data) { this.data = data; }

        public bool isValid() => data != null && data.valid;
        RESULT run(System.Action<EventData> act)
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            act(data);
            return RESULT.OK;
        }

        public RESULT start() => run(d => d.state = PLAYBACK_STATE.PLAYING);
        public RESULT stop(STOP_MODE mode) => run(d => d.stopped());
        public RESULT triggerCue() => run(d => { if (d.state == PLAYBACK_STATE.PLAYING) d.stopped(); });
        public RESULT setPaused(bool paused) => run(d => d.paused = paused);
        public RESULT setVolume(float volume) => run(d => d.volume = volume);
        public RESULT release() => run(d => { d.released = true; if (d.state == PLAYBACK_STATE.STOPPED) d.valid = false; });

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = isValid() ? data.state : PLAYBACK_STATE.STOPPED;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getParameter(string name, out ParameterInstance instance)
        {
            instance = isValid() ? new ParameterInstance(data, name) : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct ParameterInstance
    {
        readonly EventData data;
        readonly string name;
        internal ParameterInstance(EventData data, string name) { this.data = data; this.name = name; }

        public RESULT setValue(float value)
        {
            if (data == null || !data.valid) return RESULT.ERR_INVALID_HANDLE;
            data.parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getValue(out float value)
        {
            value = 0f;
            if (data == null || !data.valid) return RESULT.ERR_INVALID_HANDLE;
            data.parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }
    }

    internal class BusData { public float volume = 1f; }

    public struct Bus
    {
        readonly BusData data;
        internal Bus(BusData data) { this.data = data; }

        public RESULT setVolume(float volume) { data.volume = volume; return RESULT.OK; }
        public RESULT getVolume(out float volume) { volume = data.volume; return RESULT.OK; }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    // marks a string field holding an event path ("event:/...")
    public class EventRefAttribute : UnityEngine.PropertyAttribute { }

    public static class RuntimeManager
    {
        static readonly Dictionary<string, BusData> buses = new Dictionary<string, BusData>();

        public static EventInstance CreateInstance(string path) => new EventInstance(new EventData());

        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out BusData data)) buses[path] = data = new BusData();
            return new Bus(data);
        }
    }
}
