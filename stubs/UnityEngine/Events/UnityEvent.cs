// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvents that call
// their listeners. Listeners added with AddListener are runtime ones (not copied by Instantiate, as in
// Unity); StandIn.UnityEventPersistence.AddPersistentListener stands for listeners set in a scene file.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }
    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Persistent = new List<Delegate>();
        [NonSerialized] internal List<Delegate> m_Runtime = new List<Delegate>();

        public int GetPersistentEventCount() => m_Persistent.Count;
        public string GetPersistentMethodName(int index) => m_Persistent[index].Method.Name;
        public Object GetPersistentTarget(int index) => m_Persistent[index].Target as Object;
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
        public void RemoveAllListeners() => m_Runtime.Clear();

        protected void AddDelegate(Delegate d) { if (d != null) m_Runtime.Add(d); }
        protected void RemoveDelegate(Delegate d)
        {
            int i = m_Runtime.FindLastIndex(x => x.Equals(d));
            if (i >= 0) m_Runtime.RemoveAt(i);
        }
        internal void AddPersistent(Delegate d) { if (d != null) m_Persistent.Add(d); }

        /// <summary>Every listener, persistent first; an exception in one is logged and the others still run.</summary>
        protected void InvokeAll(object[] args)
        {
            var calls = new List<Delegate>(m_Persistent);
            calls.AddRange(m_Runtime);
            foreach (var d in calls)
            {
                if (d.Target is Object o && !o) continue;
                try { d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? Array.Empty<object>() : args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeAll(new object[] { arg0, arg1, arg2, arg3 });
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.Events;

    /// <summary>For the host: listeners that stand for ones set in a scene or prefab file (Instantiate copies them, retargeted to the clone).</summary>
    public static class UnityEventPersistence
    {
        public static void AddPersistentListener(this UnityEvent e, UnityAction call) => e.AddPersistent(call);
        public static void AddPersistentListener<T0>(this UnityEvent<T0> e, UnityAction<T0> call) => e.AddPersistent(call);
        /// <summary>A listener without arguments on an event with one (Unity's "Void" persistent mode).</summary>
        public static void AddPersistentListener<T0>(this UnityEvent<T0> e, UnityAction call) => e.AddPersistent(call);
        public static void AddPersistentListener<T0, T1>(this UnityEvent<T0, T1> e, UnityAction<T0, T1> call) => e.AddPersistent(call);
    }
}
