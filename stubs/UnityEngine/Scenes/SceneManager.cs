// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes by name, built by the builders
// the host registers with StandIn.Engine.RegisterScene. LoadScene takes effect at the start of the next
// frame; LoadSceneAsync's progress climbs to 0.9, waits there while allowSceneActivation is false, then
// the scene activates. Single loads destroy what is not kept with DontDestroyOnLoad; Additive adds.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public int handle => m_Data?.handle ?? 0;
        public string name => m_Data?.name;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            GetRootGameObjects(l);
            return l.ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data == null) return;
            foreach (var go in Engine.s_All)
                if (!go.m_Destroyed && !go.m_IsAsset && go.m_Scene == m_Data && go.m_Transform.m_Parent == null) rootGameObjects.Add(go);
        }
        public bool Equals(Scene other) => m_Data == other.m_Data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "";
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => new Scene(SceneLoads.Active);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => SceneLoads.Request(sceneName, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            SceneLoads.Request(sceneName, mode, op);
            return op;
        }

        internal static void RaiseLoaded(SceneData s, LoadSceneMode mode)
        {
            var e = sceneLoaded;
            if (e == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> d in e.GetInvocationList())
            {
                try { d(new Scene(s), mode); } catch (Exception ex) { Debug.LogException(ex); }
            }
        }
        internal static void RaiseUnloaded(SceneData s)
        {
            var e = sceneUnloaded;
            if (e == null) return;
            foreach (UnityAction<Scene> d in e.GetInvocationList())
            {
                try { d(new Scene(s)); } catch (Exception ex) { Debug.LogException(ex); }
            }
        }
        internal static void RaiseActiveChanged(SceneData a, SceneData b)
        {
            var e = activeSceneChanged;
            if (e == null) return;
            foreach (UnityAction<Scene, Scene> d in e.GetInvocationList())
            {
                try { d(new Scene(a), new Scene(b)); } catch (Exception ex) { Debug.LogException(ex); }
            }
        }
        internal static void ResetStatics() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.SceneManagement;

    /// <summary>A loaded scene; "running" once its built objects got Awake/OnEnable.</summary>
    internal sealed class SceneData
    {
        static int s_NextHandle;
        internal readonly int handle = ++s_NextHandle;
        internal string name;
        internal bool loaded, running;
    }

    internal static class SceneLoads
    {
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active, s_Kept, s_BuildTarget;
        class LoadRequest { public string name; public LoadSceneMode mode; public AsyncOperation op; public int frames; }
        static readonly List<LoadRequest> s_Requests = new List<LoadRequest>();

        internal static SceneData Active
        {
            get
            {
                if (s_Active == null) { s_Active = Create("Untitled", true); }
                return s_Active;
            }
        }
        internal static SceneData KeptScene
        {
            get
            {
                if (s_Kept == null) s_Kept = new SceneData { name = "DontDestroyOnLoad", loaded = true, running = true };
                return s_Kept;
            }
        }
        /// <summary>Where a new GameObject lands: the scene being built, else the active scene.</summary>
        internal static SceneData TargetScene => s_BuildTarget ?? Active;

        internal static SceneData Create(string name, bool running)
        {
            var s = new SceneData { name = name, loaded = true, running = running };
            s_Loaded.Add(s);
            return s;
        }

        internal static void Request(string name, LoadSceneMode mode, AsyncOperation op)
            => s_Requests.Add(new LoadRequest { name = name, mode = mode, op = op });

        /// <summary>At the start of each frame: synchronous loads requested last frame, then async ones move on.</summary>
        internal static void ProcessFrameStart()
        {
            foreach (var r in s_Requests.ToArray())
            {
                if (r.op == null)
                {
                    s_Requests.Remove(r);
                    Load(r.name, r.mode);
                    continue;
                }
                r.frames++;
                // Progress here rises by a fixed 0.3 each frame: 0.3, 0.6, then 0.9 on the third
                // frame, and activation comes no sooner than the fourth frame (frames > 3); in
                // Unity progress follows the actual loading work.
                r.op.m_Progress = Math.Min(0.9f, r.op.m_Progress + 0.3f);
                if (r.op.m_Progress >= 0.9f && r.frames > 3 && r.op.allowSceneActivation)
                {
                    s_Requests.Remove(r);
                    Load(r.name, r.mode);
                    r.op.Complete();
                }
                break; // async loads go one at a time, in order
            }
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.s_All.ToArray())
                    if (!go.m_Destroyed && !go.m_IsAsset && go.m_Scene != s_Kept && go.m_Transform.m_Parent == null)
                        Engine.DestroyGameObject(go);
                foreach (var s in s_Loaded.ToArray())
                {
                    s.loaded = false;
                    s_Loaded.Remove(s);
                    SceneManager.RaiseUnloaded(s);
                }
            }
            var scene = Create(name, false);
            var oldActive = s_Active;
            if (mode == LoadSceneMode.Single) s_Active = scene; // active before its Awake runs
            Engine.s_SceneBuilders.TryGetValue(name ?? "", out var builder);
            // With no builder, this stub logs a warning and still loads an empty scene under that
            // name, while Unity logs an error for a scene not in the build and loads nothing.
            if (builder == null) Debug.LogWarning("Scene '" + name + "' has no builder: loading an empty scene.");
            else
            {
                var prev = s_BuildTarget;
                s_BuildTarget = scene;
                try { builder(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { s_BuildTarget = prev; }
            }
            scene.running = true;
            if (mode == LoadSceneMode.Single) Time.LevelLoaded();
            foreach (var go in Engine.s_All.ToArray())
                if (!go.m_Destroyed && (go.m_Scene == scene || go.m_Scene == s_Kept) && go.m_Transform.m_Parent == null) Engine.RefreshHierarchy(go);
            if (mode == LoadSceneMode.Single && oldActive != scene) SceneManager.RaiseActiveChanged(oldActive, scene);
            SceneManager.RaiseLoaded(scene, mode);
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Active = null; s_Kept = null; s_BuildTarget = null;
            s_Requests.Clear();
            SceneManager.ResetStatics();
        }
    }
}
