// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvents that call
// their listeners. StandIn.UnityEventPersistence.AddPersistentListener stands for listeners set in a
// scene file (Instantiate copies them).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Persistent = new List<Delegate>();

        internal void AddPersistent(Delegate d) { if (d != null) m_Persistent.Add(d); }

        /// <summary>Every listener; an exception in one is logged and the others still run.</summary>
        protected void InvokeAll(object[] args)
        {
            var calls = new List<Delegate>(m_Persistent);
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
        public void Invoke() => InvokeAll(Array.Empty<object>());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.Events;

    /// <summary>For the host: listeners that stand for ones set in a scene or prefab file (Instantiate copies them, retargeted to the clone).</summary>
    public static class UnityEventPersistence
    {
        public static void AddPersistentListener(this UnityEvent e, UnityAction call) => e.AddPersistent(call);
        /// <summary>A listener without arguments on an event with one (Unity's "Void" persistent mode).</summary>
        public static void AddPersistentListener<T0>(this UnityEvent<T0> e, UnityAction call) => e.AddPersistent(call);
    }
}
