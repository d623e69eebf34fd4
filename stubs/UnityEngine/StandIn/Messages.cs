// Stand-in for the Unity engine (UnityEngine.StandIn): finding and calling messages by name, by
// reflection, whatever their access, on the most derived declaration. Exceptions are logged and the
// loop goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        internal const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5, OnDisable = 6, OnDestroy = 7, OnApplicationQuit = 8;
        static readonly string[] s_Names = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy", "OnApplicationQuit" };
        static readonly Dictionary<Type, MethodInfo[]> s_Lifecycle = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_ByName = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>All methods of that name on the most derived type that declares any, walking base types.</summary>
        internal static MethodInfo[] Find(Type type, string name)
        {
            var key = (type, name);
            if (s_ByName.TryGetValue(key, out var r)) return r;
            r = Array.Empty<MethodInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var found = Array.FindAll(t.GetMethods(Flags), m => m.Name == name && !m.IsGenericMethodDefinition);
                if (found.Length > 0) { r = found; break; }
            }
            s_ByName[key] = r;
            return r;
        }

        static MethodInfo FindNoArgs(Type type, string name)
        {
            foreach (var m in Find(type, name)) if (m.GetParameters().Length == 0) return m;
            return null;
        }

        static MethodInfo[] Table(Type type)
        {
            if (s_Lifecycle.TryGetValue(type, out var t)) return t;
            t = new MethodInfo[s_Names.Length];
            for (int i = 0; i < t.Length; i++) t[i] = FindNoArgs(type, s_Names[i]);
            s_Lifecycle[type] = t;
            return t;
        }

        internal static bool Has(Component c, int id) => Table(c.GetType())[id] != null;
        internal static bool HasUpdates(Component c)
        {
            var t = Table(c.GetType());
            return t[FixedUpdate] != null || t[Update] != null || t[LateUpdate] != null;
        }

        /// <summary>Calls a lifecycle message; an IEnumerator Start runs as a coroutine.</summary>
        internal static void Lifecycle(Component c, int id)
        {
            var m = Table(c.GetType())[id];
            if (m == null) return;
            var r = Invoke(m, c, null);
            if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
        }
        internal static void LifecycleLoose(Object o, int id)
        {
            var m = Table(o.GetType())[id];
            if (m != null) Invoke(m, o, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (Exception e) { Debug.LogException(e, target as Object); }
            return null;
        }

        /// <summary>Calls a method by name with an optional value on one target; found tells whether it exists.</summary>
        internal static object Call(object target, string name, object value, out bool found)
        {
            found = false;
            MethodInfo zero = null;
            foreach (var m in Find(target.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    found = true;
                    return Invoke(m, target, new[] { value });
                }
                if (ps.Length == 1 && ps[0].IsOptional && value == null) { found = true; return Invoke(m, target, new[] { Type.Missing }); }
                if (ps.Length == 0) zero = m;
            }
            if (zero != null) { found = true; return Invoke(zero, target, null); }
            return null;
        }

        /// <summary>SendMessage: every MonoBehaviour on an active object that has the method.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go == null || go.m_Destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                Call(c, name, value, out bool found);
                any |= found;
            }
            return any;
        }
    }
}
