// Plain stand-in of the Spine runtime (Spine): skeleton data with its skins and animations, a skeleton and its skin,
// and the animation state whose tracks play animations over time and tell their Complete event. Written from the game's
// callers; it keeps times and skins and poses nothing. The data that a real skeleton file holds is built by the host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[0];
        public int Count;
        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }
        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class Skin
    {
        public string name;
        public Skin(string name) { this.name = name; }
    }

    public class SkeletonData
    {
        public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
        public Skin FindSkin(string name) { foreach (Skin s in Skins) if (s.name == name) return s; return null; }
        public Animation FindAnimation(string name) { foreach (Animation a in Animations) if (a.Name == name) return a; return null; }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public Skeleton(SkeletonData data) { Data = data; Skin = data.FindSkin("default"); }
        public void SetSkin(string skinName)
        {
            Skin = Data.FindSkin(skinName) ?? throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
        }
    }

    public class TrackEntry
    {
        internal bool completed;
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; } = 1f;
        public event AnimationState.TrackEntryDelegate Complete;
        internal void complete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float TimeScale { get; } = 1f;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }
        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        // Complete is told each time a looping animation ends a loop, and once when a non-looping one reaches its end
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float before = e.TrackTime, d = e.Animation.Duration;
                e.TrackTime += delta * TimeScale * e.TimeScale;
                bool complete = e.Loop ? d <= 0f || Math.Floor(before / d) < Math.Floor(e.TrackTime / d) : !e.completed && e.TrackTime >= d;
                if (!complete) continue;
                e.completed = true;
                e.complete();
            }
        }
    }
}
