// Stand-in for the Unity engine (UnityEngine): what a coroutine can yield - Coroutine, WaitForSeconds,
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Phase, m_Frame;
        internal double m_Until;
        internal bool m_Done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_WaitUntil = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0) m_WaitUntil = Time.s_Realtime + waitTime;
                // The one-microsecond tolerance lets the wait end slightly early in this stub;
                // Unity compares the times directly, with no tolerance.
                if (Time.s_Realtime < m_WaitUntil - 1e-6) return true;
                m_WaitUntil = -1;
                return false;
            }
        }
        public override void Reset() { m_WaitUntil = -1; }
    }

    /// <summary>A background operation (scene load, web request); yield it to wait until it is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal bool m_IsDone;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;
        public float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
            var c = m_Completed;
            m_Completed = null;
            if (c != null)
                foreach (Action<AsyncOperation> d in c.GetInvocationList())
                {
                    try { d(this); } catch (Exception e) { Debug.LogException(e); }
                }
        }
    }
}
