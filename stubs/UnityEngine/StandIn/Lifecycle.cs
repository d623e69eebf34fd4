// Stand-in for the Unity engine (UnityEngine.StandIn): the object registry, activation (Awake,
// OnEnable, OnDisable), adding components and destroying objects.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        /// <summary>Every GameObject that exists (scene objects and assets), in creation order.</summary>
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        /// <summary>Objects that are neither GameObjects nor components but get messages (ScriptableObjects).</summary>
        internal static readonly List<Object> s_Loose = new List<Object>();
        /// <summary>Components that are enabled (OnEnable was called), in the order they were enabled.</summary>
        internal static readonly List<Component> s_Live = new List<Component>();
        internal static readonly List<Component> s_StartQueue = new List<Component>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<double, Object>> s_DelayedDestroy = new List<KeyValuePair<double, Object>>();
        internal static bool s_AssetMode;

        internal static bool NewObjectIsAsset => s_AssetMode;

        internal static void Register(GameObject go)
        {
            if (!go.m_IsAsset) go.m_Scene = SceneLoads.TargetScene;
            s_All.Add(go);
        }
        internal static void RegisterLoose(Object o) => s_Loose.Add(o);

        static Component[] LiveSnapshot() => s_Live.ToArray();

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in s_All.ToArray())
                if (!go.m_Destroyed && !go.m_IsAsset && go.m_Scene != null && go.m_Scene.loaded) yield return go;
        }

        /// <summary>Pre-order walk of a hierarchy; without includeInactive, inactive branches are skipped.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            if (root == null || root.m_Destroyed) yield break;
            if (!includeInactive && !root.activeInHierarchy) yield break;
            var stack = new Stack<Transform>();
            stack.Push(root.m_Transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t.m_Destroyed || (!includeInactive && !t.m_GameObject.m_ActiveSelf)) continue;
                yield return t.m_GameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            bool wantGo = typeof(GameObject).IsAssignableFrom(type) && type != typeof(Object);
            foreach (var go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                if (wantGo) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (var o in s_Loose.ToArray())
                if (!o.m_Destroyed && type.IsInstanceOfType(o)) yield return o;
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            s_All.RemoveRef(go);
            int i = 0, at = s_All.Count;
            for (int k = 0; k < s_All.Count; k++)
            {
                var g = s_All[k];
                if (g.m_Transform.m_Parent == null && g.m_Scene == go.m_Scene && g.m_IsAsset == go.m_IsAsset)
                {
                    if (i == index) { at = k; break; }
                    i++;
                }
            }
            s_All.Insert(at, go);
        }

        internal static void MakeAsset(GameObject root)
        {
            foreach (var g in Walk(root, true)) { g.m_IsAsset = true; g.m_Scene = null; }
        }

        // ---------------------------------------------------------------- components
        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go == null || go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.m_Transform)) return go.m_Transform;
                return ReplaceTransform(go, type);
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added.");
                return null;
            }
            // Only the first type named by each RequireComponent is added here, while Unity's
            // attribute can name up to three types and adds each of them that is missing.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0 })
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            RefreshComponent(c);
            return c;
        }

        static Transform ReplaceTransform(GameObject go, Type type)
        {
            var old = go.m_Transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            t.m_LocalPosition = old.m_LocalPosition; t.m_LocalRotation = old.m_LocalRotation; t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOfRef(old)] = t;
            foreach (var ch in old.m_Children) { ch.m_Parent = t; t.m_Children.Add(ch); }
            old.m_Children.Clear();
            old.m_Destroyed = true;
            go.m_Components[go.m_Components.IndexOfRef(old)] = t;
            go.m_Transform = t;
            t.m_Awoken = old.m_Awoken; t.m_OnEnabled = old.m_OnEnabled;
            return t;
        }

        // ---------------------------------------------------------------- activation
        internal static void RefreshHierarchy(GameObject root)
        {
            foreach (var go in Walk(root, true))
                foreach (var c in go.m_Components.ToArray()) RefreshComponent(c);
        }

        /// <summary>Brings a component's messages in line with its state: Awake once when its object is live, OnEnable/OnDisable as it becomes enabled or not.</summary>
        internal static void RefreshComponent(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_Destroyed || go == null) return;
            bool live = go.Live;
            if (live && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Lifecycle(c, Messages.Awake);
                if (c.m_Destroyed) return;
                live = go.Live;
            }
            bool shouldEnable = live && c.EnabledFlag;
            if (shouldEnable && !c.m_OnEnabled)
            {
                c.m_OnEnabled = true;
                if (Messages.HasUpdates(c)) s_Live.Add(c);
                if (!c.m_Started && !c.m_StartQueued)
                {
                    if (Messages.Has(c, Messages.Start)) { c.m_StartQueued = true; s_StartQueue.Add(c); }
                    else c.m_Started = true;
                }
                Messages.Lifecycle(c, Messages.OnEnable);
            }
            else if (!shouldEnable && c.m_OnEnabled)
            {
                c.m_OnEnabled = false;
                s_Live.RemoveRef(c);
                if (!live && c is MonoBehaviour mb) Coroutines.StopAll(mb);
                Messages.Lifecycle(c, Messages.OnDisable);
            }
        }

        internal static void OnParentChanged(Transform t)
        {
            var go = t.m_GameObject;
            var p = t.m_Parent;
            if (p != null)
            {
                var pg = p.m_GameObject;
                if (pg.m_IsAsset != go.m_IsAsset || pg.m_Scene != go.m_Scene)
                    foreach (var g in Walk(go, true)) { g.m_IsAsset = pg.m_IsAsset; g.m_Scene = pg.m_Scene; }
            }
            else if (!go.m_IsAsset && go.m_Scene == null) foreach (var g in Walk(go, true)) g.m_Scene = SceneLoads.TargetScene;
            RefreshHierarchy(go);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null) return;
            if (go.m_IsAsset) return;
            var root = go.m_Transform.root.m_GameObject;
            foreach (var g in Walk(root, true)) g.m_Scene = SceneLoads.KeptScene;
        }

        // ---------------------------------------------------------------- destroying
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (t <= 0f) { if (!s_PendingDestroy.ContainsRef(o)) s_PendingDestroy.Add(o); }
            else s_DelayedDestroy.Add(new KeyValuePair<double, Object>(Time.s_Time + t, o));
        }

        static void ProcessDestroys()
        {
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
                if (s_DelayedDestroy[i].Key <= Time.s_Time + 1e-6)
                {
                    var o = s_DelayedDestroy[i].Value;
                    s_DelayedDestroy.RemoveAt(i);
                    if (!s_PendingDestroy.ContainsRef(o)) s_PendingDestroy.Add(o);
                }
            int guard = 0;
            while (s_PendingDestroy.Count > 0 && guard++ < 100)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.m_Destroyed) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c: DestroyComponent(c); break;
                default: DestroyLoose(o); break;
            }
        }

        static void DestroyComponent(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_OnEnabled)
            {
                c.m_OnEnabled = false;
                s_Live.RemoveRef(c);
                Messages.Lifecycle(c, Messages.OnDisable);
            }
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            if (c.m_Awoken) Messages.Lifecycle(c, Messages.OnDestroy);
            c.m_Destroyed = true;
            go?.m_Components.RemoveRef(c);
            c.OnEngineDestroy();
        }

        internal static void DestroyGameObject(GameObject root)
        {
            if (root.m_Destroyed) return;
            var objs = new List<GameObject>(Walk(root, true));
            foreach (var go in objs)
                foreach (var c in go.m_Components.ToArray())
                    if (c.m_OnEnabled)
                    {
                        c.m_OnEnabled = false;
                        s_Live.RemoveRef(c);
                        Messages.Lifecycle(c, Messages.OnDisable);
                    }
            foreach (var go in objs)
                foreach (var c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    if (c.m_Awoken && !c.m_Destroyed) Messages.Lifecycle(c, Messages.OnDestroy);
                }
            var parent = root.m_Transform.m_Parent;
            parent?.m_Children.RemoveRef(root.m_Transform);
            foreach (var go in objs)
            {
                foreach (var c in go.m_Components) { c.m_Destroyed = true; c.OnEngineDestroy(); }
                go.m_Destroyed = true;
                go.OnEngineDestroy();
                s_All.RemoveRef(go);
            }
        }

        static void DestroyLoose(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is ScriptableObject so)
            {
                if (so.m_Enabled) { so.m_Enabled = false; Messages.LifecycleLoose(o, Messages.OnDisable); }
                Messages.LifecycleLoose(o, Messages.OnDestroy);
            }
            o.m_Destroyed = true;
            o.OnEngineDestroy();
            s_Loose.RemoveRef(o);
        }
    }
}
