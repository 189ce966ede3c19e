// Stand-in for the Unity engine's coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitUntil, WaitWhile, CustomYieldInstruction) and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits that many seconds of scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Handle of a running coroutine; yielding it waits until it has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal double m_resumeAt;
        internal int m_lastFrame = -1;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
            m_stack.Push(routine);
        }
    }

    /// <summary>A wait that the coroutine checks once a frame until keepWaiting is false.</summary>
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

        public virtual void Reset()
        {
        }
    }

    /// <summary>Waits that many seconds of unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_until = -1.0;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0.0)
                {
                    m_until = Time.s_unscaledTime + waitTime;
                }
                if (Time.s_unscaledTime + 1e-5 < m_until)
                {
                    return true;
                }
                m_until = -1.0;
                return false;
            }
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

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_predicate(); }
        }
    }

    /// <summary>
    /// Runs coroutines: a routine runs at once up to its first yield, then is resumed by Engine.RunFrame, never twice in one frame.
    /// null waits a frame, WaitForSeconds waits on Time.time, a nested IEnumerator or a Coroutine runs to its end first.
    /// </summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            s_running.Add(coroutine);
            owner.m_coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                Finish(coroutine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in owner.m_coroutines.ToArray())
            {
                Finish(coroutine);
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine coroutine in s_running.ToArray())
            {
                Finish(coroutine);
            }
            s_running.Clear();
        }

        /// <summary>Resumes the coroutines whose wait is over; one waiting on a coroutine that ended in this pass goes on in the same frame.</summary>
        internal static void Tick()
        {
            bool stepped = true;
            while (stepped)
            {
                stepped = false;
                foreach (Coroutine coroutine in s_running.ToArray())
                {
                    if (coroutine.m_done)
                    {
                        continue;
                    }
                    if (coroutine.m_owner.m_destroyed || !coroutine.m_owner.gameObject.activeInHierarchy)
                    {
                        Finish(coroutine);
                    }
                    else if (Ready(coroutine))
                    {
                        Step(coroutine);
                        stepped = true;
                    }
                }
            }
            s_running.RemoveAll(c => c.m_done);
        }

        private static bool Ready(Coroutine coroutine)
        {
            if (coroutine.m_lastFrame == Time.frameCount)
            {
                return false;
            }
            if (coroutine.m_wait is WaitForSeconds)
            {
                return Time.s_time + 1e-5 >= coroutine.m_resumeAt;
            }
            if (coroutine.m_wait is Coroutine other)
            {
                return other.m_done;
            }
            return true;
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.m_lastFrame = Time.frameCount;
            coroutine.m_wait = null;
            while (!coroutine.m_done && coroutine.m_stack.Count > 0)
            {
                IEnumerator top = coroutine.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, coroutine.m_owner);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.m_done)
                {
                    return;
                }
                if (!more)
                {
                    coroutine.m_stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    coroutine.m_stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other && other.m_done)
                {
                    continue;
                }
                if (yielded is WaitForSeconds wait)
                {
                    coroutine.m_resumeAt = Time.s_time + wait.m_Seconds;
                }
                coroutine.m_wait = yielded;
                return;
            }
            Finish(coroutine);
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.m_done = true;
            coroutine.m_owner.m_coroutines.Remove(coroutine);
        }
    }
}
