// Stand-in for Unity's engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double m_until;

        public WaitForSecondsRealtime(float time)
        {
            m_until = Time.s_realtime + time;
        }

        public override bool keepWaiting
        {
            get { return Time.s_realtime < m_until - 1E-6; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        private readonly MonoBehaviour m_owner;
        private readonly IEnumerator m_routine;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private object m_wait;
        private int m_resumeFrame;
        private double m_resumeTime;
        internal bool m_done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
            m_stack.Push(routine);
        }

        // Runs the first step at once; later steps in the frames' coroutine phase.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            s_running.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            m_done = true;
            s_running.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_owner == (object)owner)
                {
                    c.Stop();
                }
            }
        }

        internal static void StopRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_owner == (object)owner && c.m_routine == routine)
                {
                    c.Stop();
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_running)
            {
                c.m_done = true;
            }
            s_running.Clear();
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (!c.m_done && c.IsReady(endOfFrame))
                {
                    c.Advance();
                }
            }
        }

        private bool IsReady(bool endOfFrame)
        {
            if (m_wait is WaitForEndOfFrame)
            {
                return endOfFrame && Time.frameCount >= m_resumeFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (m_wait is Coroutine waited)
            {
                return waited.m_done;
            }
            if (Time.frameCount < m_resumeFrame)
            {
                return false;
            }
            if (m_wait is WaitForSeconds)
            {
                return Time.s_time >= m_resumeTime - 1E-6;
            }
            if (m_wait is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            return true;
        }

        private void Advance()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                {
                    return;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0)
                    {
                        Stop();
                        foreach (Coroutine waiting in s_running.ToArray())
                        {
                            if (waiting.m_wait == this && !waiting.m_done)
                            {
                                waiting.Advance();
                            }
                        }
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    m_stack.Push(nested);
                    continue;
                }
                if (current is Coroutine waited && waited.m_done)
                {
                    continue;
                }
                m_wait = current;
                m_resumeFrame = Time.frameCount + 1;
                if (current is WaitForEndOfFrame && Engine.s_inFrame && !Engine.s_inEndOfFrame)
                {
                    m_resumeFrame = Time.frameCount;
                }
                if (current is WaitForSeconds seconds)
                {
                    m_resumeTime = Time.s_time + seconds.m_seconds;
                }
                return;
            }
        }
    }
}
