// Stand-in for the Unity engine (UnityEngine.StandIn): the coroutine scheduler.
// A coroutine runs at once up to its first yield, then resumes in the loop's phases: after Update
// (null, WaitForSeconds by scaled time, CustomYieldInstruction, AsyncOperation, another Coroutine),
// after FixedUpdate (WaitForFixedUpdate) or at the end of the frame (WaitForEndOfFrame).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        enum Phase { AfterUpdate, Fixed, EndOfFrame }
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // The owner's state is not checked. Unity refuses to start a coroutine on an inactive
            // GameObject and logs an error. This stub runs it to its first yield, and the next
            // Resume then stops it.
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            s_Running.Remove(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_Running.ToArray())
                if (c.m_Owner == (object)owner) Stop(c);
        }
        internal static void Clear()
        {
            foreach (var c in s_Running) c.m_Done = true;
            s_Running.Clear();
        }

        /// <summary>Moves the coroutine on until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine c)
        {
            int guard = 0;
            while (!c.m_Done)
            {
                if (++guard > 100000)
                {
                    Debug.LogError("Coroutine never yields a wait; resuming it next frame.");
                    c.m_Wait = null; c.m_Phase = (int)Phase.AfterUpdate; c.m_Frame = Time.frameCount;
                    return;
                }
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Stop(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); c.m_Wait = null; continue; }
                var y = top.Current;
                c.m_Wait = y;
                switch (y)
                {
                    case null: c.m_Phase = (int)Phase.AfterUpdate; c.m_Frame = Time.frameCount; return;
                    case WaitForSeconds w: c.m_Phase = (int)Phase.AfterUpdate; c.m_Frame = Time.frameCount; c.m_Until = Time.s_Time + w.m_Seconds; return;
                    case WaitForFixedUpdate _: c.m_Phase = (int)Phase.Fixed; return;
                    case WaitForEndOfFrame _: c.m_Phase = (int)Phase.EndOfFrame; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        c.m_Phase = (int)Phase.AfterUpdate; return;
                    case AsyncOperation op: c.m_Phase = (int)Phase.AfterUpdate; return;
                    case CustomYieldInstruction cy:
                        if (!cy.keepWaiting) continue;
                        c.m_Phase = (int)Phase.AfterUpdate; return;
                    case IEnumerator nested: c.m_Stack.Push(nested); c.m_Wait = null; continue;
                    default: c.m_Phase = (int)Phase.AfterUpdate; c.m_Frame = Time.frameCount; return;
                }
            }
        }

        /// <summary>A coroutine that ran to its end; those waiting on it go on at once, as in Unity.</summary>
        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Running.Remove(c);
            foreach (var w in s_Running.ToArray())
                if (!w.m_Done && w.m_Wait == (object)c && w.m_Owner != null && !w.m_Owner.m_Destroyed && w.m_Owner.gameObject.activeInHierarchy) Step(w);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case null: return Time.frameCount > c.m_Frame;
                case WaitForSeconds _: return Time.frameCount > c.m_Frame && Time.s_Time >= c.m_Until - 1e-6;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return Time.frameCount > c.m_Frame;
            }
        }

        static void Resume(Phase phase)
        {
            foreach (var c in s_Running.ToArray())
            {
                if (c.m_Done || c.m_Phase != (int)phase) continue;
                if (c.m_Owner == null || c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                if (phase == Phase.AfterUpdate && !Ready(c)) continue;
                Step(c);
            }
        }
        internal static void ResumeAfterUpdate() => Resume(Phase.AfterUpdate);
        internal static void ResumeFixed() => Resume(Phase.Fixed);
        internal static void ResumeEndOfFrame() => Resume(Phase.EndOfFrame);
    }
}
