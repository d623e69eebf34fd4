// Stand-in for the Unity engine (UnityEngine.StandIn): the host's handle on the engine - boot, the
// frame loop in Unity's message order, scene builders, resources and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        /// <summary>
        /// Every frame in this stub lasts exactly this long, 1/60 s, while in Unity deltaTime
        /// follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>Raised by Reset after everything is cleared; stand-ins with static state clear it here.</summary>
        public static event Action OnReset;
        /// <summary>Raised at the start of each frame, before input is sampled.</summary>
        public static event Action FrameStarted;
        /// <summary>Raised for each fixed step after the FixedUpdate messages (the physics step).</summary>
        public static event Action<float> FixedStepped;
        /// <summary>Raised after LateUpdate, before end-of-frame coroutines and destroys.</summary>
        public static event Action LateFrame;

        static bool s_Quit;
        public static bool QuitRequested => s_Quit;
        internal static void RequestQuit() => s_Quit = true;

        internal static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> s_ResourceBuilders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> s_ResourceCache = new Dictionary<string, Object>();

        public static void RegisterScene(string name, Action builder) => s_SceneBuilders[name] = builder;
        public static void RegisterResource(string path, Func<Object> builder)
        {
            s_ResourceBuilders[path] = builder;
            s_ResourceCache.Remove(path);
        }
        internal static Object LoadResource(string path)
        {
            if (path == null) return null;
            if (s_ResourceCache.TryGetValue(path, out var o) && o) return o;
            if (!s_ResourceBuilders.TryGetValue(path, out var b)) return null;
            bool was = s_AssetMode;
            s_AssetMode = true;
            try { o = b(); }
            finally { s_AssetMode = was; }
            if (o is GameObject go && !go.m_IsAsset && go.m_Transform.m_Parent == null) MakeAsset(go);
            s_ResourceCache[path] = o;
            return o;
        }

        /// <summary>An asset GameObject: in no scene, never active in the world, gets no messages.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, true);

        // ---------------------------------------------------------------- boot
        public static void Boot(string firstScene, params Assembly[] scriptAssemblies)
        {
            var before = new List<MethodInfo>();
            var after = new List<MethodInfo>();
            foreach (var asm in scriptAssemblies ?? new Assembly[0])
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types)
                    if (!t.ContainsGenericParameters)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a == null || m.GetParameters().Length != 0) continue;
                        if (a.loadType == RuntimeInitializeLoadType.AfterSceneLoad) after.Add(m); else before.Add(m);
                    }
            }
            foreach (var m in before) CallStatic(m);
            SceneLoads.Load(firstScene, LoadSceneMode.Single);
            foreach (var m in after) CallStatic(m);
        }
        static void CallStatic(MethodInfo m)
        {
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // ---------------------------------------------------------------- frame loop
        static double s_FixedAccumulator;

        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n && !s_Quit; i++) Frame();
        }

        /// <summary>One frame of FrameTime, in Unity's order of messages.</summary>
        public static void Frame()
        {
            Safe(FrameStarted);
            InputDevice.BeginFrame();
            Time.Advance(FrameTime);

            RunNextFrameActions();
            SceneLoads.ProcessFrameStart();

            RunStarts();
            // fixed steps
            s_FixedAccumulator += Time.deltaTime;
            float fdt = Time.fixedDeltaTime;
            while (fdt > 0 && s_FixedAccumulator >= fdt - 1e-6)
            {
                s_FixedAccumulator -= fdt;
                Time.BeginFixedStep();
                foreach (var c in LiveSnapshot())
                    if (c.m_OnEnabled && c.m_Started && !c.m_Destroyed) Messages.Lifecycle(c, Messages.FixedUpdate);
                var fs = FixedStepped;
                if (fs != null)
                {
                    try { fs(fdt); } catch (Exception e) { Debug.LogException(e); }
                }
                Coroutines.ResumeFixed(); // after the physics step, as in Unity's order
                Time.EndFixedStep();
            }
            RunStarts();
            foreach (var c in LiveSnapshot())
                if (c.m_OnEnabled && c.m_Started && !c.m_Destroyed) Messages.Lifecycle(c, Messages.Update);
            Coroutines.ResumeAfterUpdate();
            foreach (var c in LiveSnapshot())
                if (c.m_OnEnabled && c.m_Started && !c.m_Destroyed) Messages.Lifecycle(c, Messages.LateUpdate);
            Safe(LateFrame);
            Coroutines.ResumeEndOfFrame();
            ProcessDestroys();
            InputDevice.EndFrame();
        }

        static readonly List<Action> s_NextFrame = new List<Action>();
        /// <summary>Runs an action at the start of the next frame (web requests finish then).</summary>
        internal static void AtNextFrame(Action a) => s_NextFrame.Add(a);
        static void RunNextFrameActions()
        {
            var list = s_NextFrame.ToArray();
            s_NextFrame.Clear();
            foreach (var a in list) Safe(a);
        }

        internal static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
            {
                try { d(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunStarts()
        {
            for (int guard = 0; s_StartQueue.Count > 0 && guard < 100; guard++)
            {
                var batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (var c in batch)
                {
                    c.m_StartQueued = false;
                    if (c.m_Destroyed || c.m_Started || !c.m_OnEnabled) continue;
                    c.m_Started = true;
                    Messages.Lifecycle(c, Messages.Start);
                }
            }
        }

        // ---------------------------------------------------------------- reset
        /// <summary>Destroys every object at once and clears scenes, builders, resources, time, input and the quit flag.</summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 4 && (s_All.Count > 0 || s_Loose.Count > 0); pass++)
            {
                foreach (var go in s_All.ToArray())
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
                foreach (var o in s_Loose.ToArray()) DestroyLoose(o);
            }
            s_All.Clear();
            s_Loose.Clear();
            s_Live.Clear();
            s_StartQueue.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            Coroutines.Clear();
            SceneLoads.Reset();
            s_SceneBuilders.Clear();
            s_ResourceBuilders.Clear();
            s_ResourceCache.Clear();
            s_FixedAccumulator = 0;
            s_NextFrame.Clear();
            s_AssetMode = false;
            Time.Reset();
            InputDevice.Reset();
            Application.ResetStatics();
            Screen.Reset();
            QualitySettings.Reset();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            s_Quit = false;
            Safe(OnReset);
        }
    }
}
