// Stand-in for the Unity engine (UnityEngine.Timeline): a timeline asset holding tracks, tracks holding
// clips (an asset placed at a start time for a duration), and the track attributes. A
// PlayableDirector plays it.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Serializable]
    public class TimelineClip
    {
        public TimelineClip() { }
        public Object asset { get; set; }
        public string displayName { get; set; } = "";
        public double start { get; set; }
        public double duration { get; set; } = 1.0;
        public double end => start + duration;
        public TrackAsset parentTrack { get; internal set; }
        public override string ToString() => displayName;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        protected internal List<TimelineClip> m_Clips = new List<TimelineClip>();
        public bool muted { get; set; }
        public TimelineAsset timelineAsset { get; internal set; }
        public TrackAsset parent { get; internal set; }
        public IEnumerable<TimelineClip> GetClips() => m_Clips.ToArray();
        public double end { get { double e = 0; foreach (var c in m_Clips) e = Math.Max(e, c.end); return e; } }
        public override double duration => end;

        /// <summary>A clip whose asset is a new T, placed after the last clip.</summary>
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
        {
            var asset = ScriptableObject.CreateInstance<T>();
            var clip = new TimelineClip { asset = asset, start = end, duration = asset.duration > 0 && asset.duration < double.MaxValue ? asset.duration : 1.0, displayName = typeof(T).Name, parentTrack = this };
            m_Clips.Add(clip);
            return clip;
        }

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
    }

    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode { BasedOnClips = 0, FixedLength = 1 }
        readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();
        public TimelineAsset() { }
        public DurationMode durationMode { get; set; } = DurationMode.BasedOnClips;
        public double fixedDuration { get; set; }
        public override double duration
        {
            get
            {
                if (durationMode == DurationMode.FixedLength) return fixedDuration;
                double e = 0;
                foreach (var t in m_Tracks) e = Math.Max(e, t.end);
                return e;
            }
        }
        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks.ToArray();
        public T CreateTrack<T>(string name) where T : TrackAsset, new() => CreateTrack<T>(null, name);
        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
        {
            var t = ScriptableObject.CreateInstance<T>();
            t.name = name ?? typeof(T).Name;
            t.timelineAsset = this;
            t.parent = parent;
            m_Tracks.Add(t);
            return t;
        }
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Create(graph, m_Tracks.Count);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        /// <summary>
        /// The bound type is discarded here, while Unity's attribute keeps it in its public type
        /// field.
        /// </summary>
        public TrackBindingTypeAttribute(Type type) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public Color color { get; }
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }
}
