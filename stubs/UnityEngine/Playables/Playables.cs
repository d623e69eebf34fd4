// Stand-in for the Unity engine (UnityEngine.Playables): a plain playable graph - playables with
// behaviours, inputs and input weights - and a PlayableDirector that builds the graph from its asset
// (a TimelineAsset's tracks and clips, or any PlayableAsset), advances it with game time and calls the
// behaviours' PrepareFrame/ProcessFrame as it plays. Nothing is animated.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    /// <summary>
    /// UnscaledGameTime, which is 2 in Unity, is missing from this stub.
    /// </summary>
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, Manual = 3 }

    /// <summary>
    /// Empty in this stub, whereas Unity's interface declares methods to get, set and clear
    /// referenced values.
    /// </summary>
    public interface IExposedPropertyTable
    {
    }

    public interface IPlayable { PlayableHandle GetHandle(); }
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }
    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    /// <summary>A node of a graph: its behaviour (for script playables), inputs with weights, local time.</summary>
    internal sealed class PlayableNode
    {
        internal GraphData graph;
        internal object behaviour;
        internal readonly List<PlayableNode> inputs = new List<PlayableNode>();
        internal readonly List<float> weights = new List<float>();
        internal double time, duration = double.MaxValue, speed = 1;
        internal bool destroyed;
    }
    internal sealed class GraphData
    {
        internal string name;
        internal IExposedPropertyTable resolver;
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        internal bool playing, destroyed;
    }

    public struct PlayableHandle
    {
        internal PlayableNode m_Node;
    }

    /// <summary>
    /// There are no public getters here, so behaviours cannot read delta time, weight or frame id
    /// from it as they can from Unity's FrameData properties.
    /// </summary>
    public struct FrameData
    {
        internal float m_DeltaTime, m_Weight, m_EffectiveWeight;
        internal ulong m_FrameId;
        internal PlayState m_PlayState;
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        internal PlayableNode m_Node;
        internal Playable(PlayableNode node) { m_Node = node; }
        public static Playable Null => default;
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph.NewNode(null, inputCount));
        public PlayableHandle GetHandle() => new PlayableHandle { m_Node = m_Node };
        public bool Equals(Playable other) => m_Node == other.m_Node;
        public override bool Equals(object o) => o is Playable p && Equals(p);
        public override int GetHashCode() => m_Node?.GetHashCode() ?? 0;
    }

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        internal PlayableNode m_Node;
        internal ScriptPlayable(PlayableNode node) { m_Node = node; }
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, new T(), inputCount);
        /// <summary>
        /// The template object itself becomes the node's behaviour here, whereas Unity makes a copy
        /// of the template, so in this stub two playables made from one template share state.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            var b = template ?? new T();
            var node = graph.NewNode(b, inputCount);
            var p = new ScriptPlayable<T>(node);
            try { b.OnPlayableCreate(p); } catch (Exception e) { Debug.LogException(e); }
            return p;
        }
        public T GetBehaviour() => m_Node?.behaviour as T;
        public PlayableHandle GetHandle() => new PlayableHandle { m_Node = m_Node };
        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_Node);
        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.m_Node != null && playable.m_Node.behaviour != null && !(playable.m_Node.behaviour is T))
                throw new InvalidCastException("Incompatible handle: Cannot cast a ScriptPlayable of type " + playable.m_Node.behaviour.GetType().Name + " to " + typeof(T).Name);
            return new ScriptPlayable<T>(playable.m_Node);
        }
        public bool Equals(ScriptPlayable<T> other) => m_Node == other.m_Node;
    }

    public struct PlayableGraph
    {
        internal GraphData m_Data;
        public static PlayableGraph Create(string name) => new PlayableGraph { m_Data = new GraphData { name = name } };
        internal PlayableNode NewNode(object behaviour, int inputCount)
        {
            var n = new PlayableNode { graph = m_Data, behaviour = behaviour };
            for (int i = 0; i < inputCount; i++) { n.inputs.Add(null); n.weights.Add(0f); }
            m_Data?.nodes.Add(n);
            return n;
        }
        public IExposedPropertyTable GetResolver() => m_Data?.resolver;
        public void SetResolver(IExposedPropertyTable resolver) { if (m_Data != null) m_Data.resolver = resolver; }
        public bool IsValid() => m_Data != null && !m_Data.destroyed;
        /// <summary>
        /// Only sets a flag in this stub: the graph never evaluates itself as a playing Unity graph
        /// does, and PlayableDirector.Update drives all frame callbacks instead.
        /// </summary>
        public void Play() { if (m_Data != null) m_Data.playing = true; }
        public void Destroy()
        {
            if (m_Data == null) return;
            // Only marks nodes destroyed, with no OnPlayableDestroy callback as Unity makes when
            // destroying a graph, so PlayableDirector.DestroyGraph calls it itself first.
            foreach (var n in m_Data.nodes) n.destroyed = true;
            m_Data.destroyed = true;
        }
        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort) where U : struct, IPlayable where V : struct, IPlayable
        {
            var s = source.GetHandle().m_Node; var d = destination.GetHandle().m_Node;
            if (s == null || d == null) return false;
            while (d.inputs.Count <= destinationInputPort) { d.inputs.Add(null); d.weights.Add(0f); }
            d.inputs[destinationInputPort] = s;
            return true;
        }
    }

    public static class PlayableExtensions
    {
        static PlayableNode N<U>(U p) where U : struct, IPlayable => p.GetHandle().m_Node;
        public static bool IsNull<U>(this U playable) where U : struct, IPlayable => N(playable) == null || N(playable).destroyed;
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable => !IsNull(playable);
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable => new PlayableGraph { m_Data = N(playable)?.graph };
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => N(playable)?.inputs.Count ?? 0;
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
            var n = N(playable); if (n == null) return;
            while (n.inputs.Count < value) { n.inputs.Add(null); n.weights.Add(0f); }
            while (n.inputs.Count > value) { n.inputs.RemoveAt(n.inputs.Count - 1); n.weights.RemoveAt(n.weights.Count - 1); }
        }
        public static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            var n = N(playable);
            return n != null && inputIndex >= 0 && inputIndex < n.inputs.Count ? new Playable(n.inputs[inputIndex]) : Playable.Null;
        }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            var n = N(playable);
            return n != null && inputIndex >= 0 && inputIndex < n.weights.Count ? n.weights[inputIndex] : 0f;
        }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            var n = N(playable);
            if (n != null && inputIndex >= 0 && inputIndex < n.weights.Count) n.weights[inputIndex] = weight;
        }
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { var n = N(playable); if (n != null) n.time = value; }
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable { var n = N(playable); if (n != null) n.duration = value; }
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() => MemberwiseClone();
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        /// <summary>
        /// Gives 1 second here, while Unity's PlayableAsset defaults to an infinite duration.
        /// </summary>
        public virtual double duration => 1.0;
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        PlayableGraph m_Graph;
        Playable m_Root;
        readonly List<TrackRun> m_Tracks = new List<TrackRun>();
        PlayState m_State = PlayState.Paused;
        double m_Time;
        bool m_GraphStarted;
        ulong m_FrameId;

        sealed class TrackRun { public TrackAsset track; public Playable mixer; public List<TimelineClip> clips; public List<Playable> clipPlayables; public bool[] active; }

        public PlayableDirector() { }

        public PlayableAsset playableAsset { get; set; }
        /// <summary>None by default here, so reaching the end stops the director and raises stopped.</summary>
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        /// <summary>
        /// This stub director has no time property or Evaluate, so in Manual mode it never
        /// advances, whereas Unity lets scripts set time and call Evaluate.
        /// </summary>
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; }
        public double initialTime { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;
        public PlayState state => m_State;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public void SetGenericBinding(Object key, Object value) { if (key != null) m_Bindings[key] = value; }
        public Object GetGenericBinding(Object key) => key != null && m_Bindings.TryGetValue(key, out var v) ? v : null;

        /// <summary>Starts from the beginning, or goes on from where it was paused.</summary>
        public void Play()
        {
            if (m_State == PlayState.Playing) return;
            if (!m_Graph.IsValid()) { RebuildGraph(); m_Time = initialTime; }
            m_State = PlayState.Playing;
            m_Graph.Play();
            if (!m_GraphStarted)
            {
                m_GraphStarted = true;
                ForEachBehaviour((p, b) => b.OnGraphStart(p));
            }
            Raise(played);
        }
        public void Pause()
        {
            if (m_State != PlayState.Playing) return;
            m_State = PlayState.Paused;
            Raise(paused);
        }
        public void Stop()
        {
            bool wasActive = m_Graph.IsValid();
            m_State = PlayState.Paused;
            m_Time = 0;
            DestroyGraph();
            if (wasActive) Raise(stopped);
        }

        public void RebuildGraph()
        {
            DestroyGraph();
            m_Graph = PlayableGraph.Create(name);
            m_Graph.SetResolver(this);
            m_Tracks.Clear();
            if (playableAsset is TimelineAsset timeline)
            {
                foreach (var track in timeline.GetOutputTracks())
                {
                    if (track == null || track.muted) continue;
                    var clips = new List<TimelineClip>(track.GetClips());
                    var run = new TrackRun { track = track, clips = clips, clipPlayables = new List<Playable>(), active = new bool[clips.Count] };
                    run.mixer = track.CreateTrackMixer(m_Graph, gameObject, clips.Count);
                    if (run.mixer.IsNull()) run.mixer = Playable.Create(m_Graph, clips.Count);
                    run.mixer.SetInputCount(Math.Max(run.mixer.GetInputCount(), clips.Count));
                    for (int i = 0; i < clips.Count; i++)
                    {
                        var asset = clips[i].asset as IPlayableAsset;
                        var cp = asset != null ? asset.CreatePlayable(m_Graph, gameObject) : Playable.Create(m_Graph);
                        cp.SetDuration(clips[i].duration);
                        m_Graph.Connect(cp, 0, run.mixer, i);
                        run.mixer.SetInputWeight(i, 0f);
                        run.clipPlayables.Add(cp);
                    }
                    m_Tracks.Add(run);
                }
            }
            else if (playableAsset != null)
                m_Root = playableAsset.CreatePlayable(m_Graph, gameObject);
            m_GraphStarted = false;
        }

        void DestroyGraph()
        {
            if (!m_Graph.IsValid()) return;
            if (m_GraphStarted) ForEachBehaviour((p, b) => b.OnGraphStop(p));
            ForEachBehaviour((p, b) => b.OnPlayableDestroy(p));
            m_Graph.Destroy();
            m_Graph = default;
            m_Root = default;
            m_Tracks.Clear();
            m_GraphStarted = false;
        }

        void ForEachBehaviour(Action<Playable, IPlayableBehaviour> a)
        {
            if (m_Graph.m_Data == null) return;
            foreach (var n in m_Graph.m_Data.nodes.ToArray())
                if (n.behaviour is IPlayableBehaviour b)
                {
                    try { a(new Playable(n), b); } catch (Exception e) { Debug.LogException(e); }
                }
        }

        void Raise(Action<PlayableDirector> e)
        {
            if (e == null) return;
            foreach (Action<PlayableDirector> d in e.GetInvocationList())
            {
                try { d(this); } catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        void OnEnable() { if (playOnAwake && m_State != PlayState.Playing) Play(); }
        void OnDisable() { if (m_State == PlayState.Playing) Stop(); }

        void Update()
        {
            if (m_State != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual) return;
            // DSPClock mode uses unscaled frame time here rather than the audio DSP clock Unity
            // uses.
            float dt = timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            m_Time += dt;
            double dur = duration;
            bool ended = m_Time >= dur;
            if (ended)
            {
                if (extrapolationMode == DirectorWrapMode.Loop && dur > 0) m_Time %= dur;
                else if (extrapolationMode == DirectorWrapMode.Hold) m_Time = dur;
            }
            Process(dt);
            if (ended && extrapolationMode == DirectorWrapMode.None && m_State == PlayState.Playing) Stop();
        }

        /// <summary>Sets each clip's weight (1 inside its time span, else 0) and time, then runs the frame callbacks.</summary>
        void Process(float dt)
        {
            m_FrameId++;
            var info = new FrameData { m_DeltaTime = dt, m_Weight = 1f, m_EffectiveWeight = 1f, m_FrameId = m_FrameId, m_PlayState = m_State };
            foreach (var run in m_Tracks.ToArray())
            {
                for (int i = 0; i < run.clips.Count; i++)
                {
                    var c = run.clips[i];
                    bool inside = m_Time >= c.start && m_Time < c.end;
                    run.mixer.SetInputWeight(i, inside ? 1f : 0f);
                    var cp = run.clipPlayables[i];
                    // Clip-local time here is just time since the clip's start, without the
                    // clip-in offset and time scale that Unity applies.
                    cp.SetTime(Math.Max(0, m_Time - c.start));
                    var b = cp.GetHandle().m_Node?.behaviour as IPlayableBehaviour;
                    if (b != null && inside != run.active[i])
                    {
                        try { if (inside) b.OnBehaviourPlay(cp, info); else b.OnBehaviourPause(cp, info); } catch (Exception e) { Debug.LogException(e); }
                    }
                    run.active[i] = inside;
                    if (b != null && inside)
                    {
                        try { b.PrepareFrame(cp, info); b.ProcessFrame(cp, info, null); } catch (Exception e) { Debug.LogException(e); }
                    }
                }
                run.mixer.SetTime(m_Time);
                if (run.mixer.GetHandle().m_Node?.behaviour is IPlayableBehaviour mb)
                {
                    try
                    {
                        mb.PrepareFrame(run.mixer, info);
                        mb.ProcessFrame(run.mixer, info, GetGenericBinding(run.track));
                    }
                    catch (Exception e) { Debug.LogException(e); }
                }
                if (m_State != PlayState.Playing && dt > 0) break;
            }
            if (m_Root.IsValid() && m_Root.GetHandle().m_Node.behaviour is IPlayableBehaviour rb)
            {
                m_Root.SetTime(m_Time);
                try { rb.PrepareFrame(m_Root, info); rb.ProcessFrame(m_Root, info, null); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
