// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, EndOfFrame, Other }

        readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Push(routine); }

        // resume in the coroutine phase of the frame (null, WaitForSeconds, WaitForFixedUpdate)
        internal bool ReadyInFrame => !m_Done && m_WaitFrame < Time.frameCount
            && (m_Wait == Wait.Frame || (m_Wait == Wait.Time && EngineHost.s_Time >= m_WaitUntil));

        // runs the routine to its next yield
        internal void Advance()
        {
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator e = m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { EngineHost.LogException(ex); Stop(); return; }
                if (m_Done) return;
                if (!more) { m_Stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator inner) { m_Stack.Push(inner); continue; }
                m_WaitFrame = Time.frameCount;
                // WaitForFixedUpdate, like null or any other value, falls to the last branch here
                // and resumes on a later frame, whereas Unity resumes it after the next physics
                // step.
                if (y is Coroutine other && !other.m_Done) { m_Wait = Wait.Other; other.m_Waiters.Add(this); }
                else if (y is WaitForSeconds w) { m_Wait = Wait.Time; m_WaitUntil = EngineHost.s_Time + w.m_Seconds; }
                else if (y is WaitForEndOfFrame) m_Wait = Wait.EndOfFrame;
                else m_Wait = Wait.Frame;
                return;
            }
            if (m_Done) return;
            Stop();
            foreach (Coroutine w in m_Waiters.ToArray()) if (!w.m_Done && w.m_Wait == Wait.Other) w.Advance();
        }

        void Stop() { m_Done = true; m_Owner.m_Coroutines.Remove(this); }
    }
}
