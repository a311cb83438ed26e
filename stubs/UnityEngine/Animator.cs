// Plain stand-in of Unity (UnityEngine, UnityEngine.Animations, UnityEngine.Playables): the Animator with its controller,
// clips, parameters and StateMachineBehaviours, and the legacy Animation. Written from the game's callers; it keeps
// parameters and each layer's current state, whose normalized time advances with time, and draws nothing.
// A controller is an editor asset: the host builds it with addParameter/addLayer/addState/addTransition.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Animations;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public bool isLooping { get; set; }
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name, layerName;
            public int layer;
            public AnimationClip clip;
            public StateMachineBehaviour[] behaviours;
            public readonly List<(string parameter, State to)> transitions = new List<(string, State)>();
            public float length => clip != null && clip.length > 0f ? clip.length : 1f;
        }
        internal readonly List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
        internal readonly List<string> layers = new List<string> { "Base Layer" };
        internal readonly List<State> states = new List<State>();

        public AnimationClip[] animationClips => states.Where(s => s.clip != null).Select(s => s.clip).Distinct().ToArray();

        // host side: what the editor's animator window builds ----------------------------------------------------------
        public RuntimeAnimatorController addParameter(string name, AnimatorControllerParameterType type)
        {
            parameterList.Add(new AnimatorControllerParameter { name = name, type = type });
            return this;
        }
        // the first state of a layer is its default state
        public RuntimeAnimatorController addState(string name, AnimationClip clip, params StateMachineBehaviour[] behaviours)
        {
            states.Add(new State { name = name, clip = clip, behaviours = behaviours, layer = layers.Count - 1, layerName = layers[layers.Count - 1] });
            return this;
        }
        // taken when the parameter is a set trigger (consumed), a true bool or a non-zero number; without parameter, at the state's end
        public RuntimeAnimatorController addTransition(string from, string to, string parameter = null)
        {
            State a = states.Last(s => s.name == from), b = states.Last(s => s.name == to && s.layer == a.layer);
            a.transitions.Add((parameter, b));
            return this;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name, layerName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => this.name != null && (name == this.name || name == layerName + "." + this.name);
    }

    public class Animator : Behaviour
    {
        sealed class Layer
        {
            public RuntimeAnimatorController.State current, pending;
            public float time, pendingTime;
            public bool entered;
        }
        sealed class Runtime
        {
            public Animator owner;
            public RuntimeAnimatorController controller;
            public readonly Dictionary<int, float> values = new Dictionary<int, float>();
            public readonly Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
            public Layer[] layers;
        }

        RuntimeAnimatorController _controller;
        Runtime _runtime;
        public float speed { get; set; } = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get => _controller; set { _controller = value; _runtime = null; } }
        public int layerCount => _controller == null ? 0 : _controller.layers.Count;
        public AnimatorControllerParameter[] parameters => _controller == null ? new AnimatorControllerParameter[0] : _controller.parameterList.ToArray();
        public AnimatorControllerParameter GetParameter(int index) => parameters[index];

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? string.Empty) h = (h ^ c) * 16777619;
                return h;
            }
        }

        // the state kept for this very animator (a clone of its object starts afresh, as in Unity)
        Runtime runtime()
        {
            if (_controller == null) return null;
            if (_runtime == null || !ReferenceEquals(_runtime.owner, this) || !ReferenceEquals(_runtime.controller, _controller))
            {
                // each layer stands in its default state from the start; its behaviours are told at the first update
                _runtime = new Runtime { owner = this, controller = _controller };
                _runtime.layers = _controller.layers.Select((_, i) => new Layer { current = _controller.states.FirstOrDefault(s => s.layer == i) }).ToArray();
                foreach (AnimatorControllerParameter p in _controller.parameterList) _runtime.values[StringToHash(p.name)] = 0f;
                foreach (var s in _controller.states) _runtime.behaviours[s] = s.behaviours.Select(b => Instantiate(b)).ToArray();
            }
            return _runtime;
        }

        void setValue(int id, float value)
        {
            Runtime r = runtime();
            if (r == null || !r.values.ContainsKey(id)) { Debug.LogWarning("Parameter '" + id + "' does not exist."); return; }
            r.values[id] = value;
        }
        float getValue(int id)
        {
            Runtime r = runtime();
            return r != null && r.values.TryGetValue(id, out float v) ? v : 0f;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => setValue(id, value ? 1f : 0f);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => getValue(id) != 0f;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => setValue(id, value);
        public float GetFloat(string name) => getValue(StringToHash(name));
        public void SetInteger(string name, int value) => setValue(StringToHash(name), value);
        public int GetInteger(string name) => (int)getValue(StringToHash(name));
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => setValue(id, 1f);
        public void ResetTrigger(int id) => setValue(id, 0f);

        // applied at the animator's next update; layer -1: the first layer holding the state; -Infinity: from the start
        // unless already in that state
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Runtime r = runtime();
            var s = _controller?.states.FirstOrDefault(st => st.name == stateName && (layer < 0 || st.layer == layer));
            if (r == null || s == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            Layer l = r.layers[s.layer];
            l.pending = s;
            l.pendingTime = !float.IsNegativeInfinity(normalizedTime) ? normalizedTime : l.current == s ? l.time : 0f;
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            var s = _controller?.states.FirstOrDefault(st => st.name == stateName && (layer < 0 || st.layer == layer));
            Play(stateName, layer, s == null || float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / s.length);
        }
        // ends the recorder's playback mode, which the game never starts: nothing to do
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Runtime r = runtime();
            if (r == null || layerIndex < 0 || layerIndex >= r.layers.Length) { Debug.LogError("Invalid Layer Index '" + layerIndex + "'"); return default; }
            return info(r.layers[layerIndex].current, r.layers[layerIndex].time);
        }

        static AnimatorStateInfo info(RuntimeAnimatorController.State s, float time) =>
            s == null ? default : new AnimatorStateInfo { name = s.name, layerName = s.layerName, normalizedTime = time, length = s.length };

        // one animation step of every playing animator, after Update and the coroutines, before LateUpdate
        internal static void updateAll()
        {
            foreach (Animator a in Engine.findObjects(typeof(Animator), false)) if (a.enabled) a.update(Time.deltaTime);
            foreach (Animation a in Engine.findObjects(typeof(Animation), false)) if (a.enabled) a.update(Time.deltaTime);
        }

        void update(float dt)
        {
            Runtime r = runtime();
            if (r == null) return;
            for (int i = 0; i < r.layers.Length; i++)
            {
                Layer l = r.layers[i];
                if (l.pending != null)
                {
                    var to = l.pending;
                    l.pending = null;
                    go(r, l, i, to, l.pendingTime);
                    continue;
                }
                if (l.current == null) continue;
                if (!l.entered)
                {
                    go(r, l, i, l.current, l.time);
                    continue;
                }
                // Transitions in this stub are simpler than in Unity. The first transition whose
                // parameter is non-zero fires, or, without a parameter, the first one reached once
                // the state is at its end. The new state then takes over at once. Unity instead
                // tests each condition's mode and threshold, so a bool can be required false and a
                // number can be required greater or less than a value, and it blends the two
                // states over the transition's duration.
                var t = l.current.transitions.FirstOrDefault(tr => tr.parameter == null ? l.time >= 1f : getValue(StringToHash(tr.parameter)) != 0f);
                if (t.to != null)
                {
                    var p = _controller.parameterList.FirstOrDefault(pp => pp.name == t.parameter);
                    if (p != null && p.type == AnimatorControllerParameterType.Trigger) r.values[StringToHash(p.name)] = 0f;
                    go(r, l, i, t.to, 0f);
                    continue;
                }
                l.time += dt * speed / l.current.length;
                foreach (StateMachineBehaviour b in r.behaviours[l.current])
                {
                    b.OnStateUpdate(this, info(l.current, l.time), i);
                    b.OnStateUpdate(this, info(l.current, l.time), i, default);
                }
            }
        }

        void go(Runtime r, Layer l, int layer, RuntimeAnimatorController.State to, float time)
        {
            var from = l.entered ? l.current : null;
            l.entered = true;
            if (from != to && from != null) foreach (StateMachineBehaviour b in r.behaviours[from]) b.OnStateExit(this, info(from, l.time), layer);
            l.current = to;
            l.time = time;
            if (from != to) foreach (StateMachineBehaviour b in r.behaviours[to]) b.OnStateEnter(this, info(to, time), layer);
        }
    }

    // the legacy animation component: named states of its clips, the default clip played by Play()
    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }
        public bool Play()
        {
            AnimationState s = states.FirstOrDefault(st => st.clip == clip);
            if (s == null) return false;
            foreach (AnimationState o in states) o.enabled = false;
            s.enabled = true;
            s.time = 0f;
            return true;
        }
        internal void update(float dt)
        {
            foreach (AnimationState s in states.Where(st => st.enabled))
            {
                s.time += dt * s.speed;
                if (!s.clip.isLooping && s.time >= s.length) { s.time = 0f; s.enabled = false; }
            }
        }
    }

    public class AnimationState
    {
        internal string name;
        internal AnimationClip clip;
        internal bool enabled;
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length => clip.length;
    }
}

namespace UnityEngine.Playables
{
    public interface IPlayable { }
}

namespace UnityEngine.Animations
{
    public struct AnimatorControllerPlayable : UnityEngine.Playables.IPlayable { }
}

// the game's animator files import UnityEngine.UI; its types (Image, Text...) come with the UI stand-in
namespace UnityEngine.UI
{
    internal static class AnimatorImports { }
}
