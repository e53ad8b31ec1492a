// Stand-in for Unity's engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    // Anything else yielded (null, a WWW) waits for the next frame; a yielded IEnumerator runs nested.
    public sealed class Coroutine
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        private readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private object m_wait;
        private int m_resumeFrame;
        private double m_resumeTime;
        private bool m_done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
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

        private void Stop()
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

        internal static void Clear()
        {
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
            if (endOfFrame || Time.frameCount < m_resumeFrame)
            {
                return false;
            }
            return !(m_wait is WaitForSeconds) || Time.s_time >= m_resumeTime - 1E-6;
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
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                // Any other value, such as a WaitForFixedUpdate or an AsyncOperation, only waits
                // for the next frame; Unity waits for the next fixed update or for the operation
                // to finish.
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
