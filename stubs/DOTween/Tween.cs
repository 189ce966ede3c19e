// Stand-in for DG.Tweening (DOTween, Demigiant): tweens and sequences that run over time on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween or sequence. It autoplays: every frame (Engine.TweenUpdate) each active top-level
    /// tween advances by Time.deltaTime; at its end it calls
    /// OnComplete and is killed. A tween whose target object was destroyed is killed silently.
    /// </summary>
    public abstract class Tween
    {
        internal const float kEpsilon = 1e-4f;

        internal float m_duration;
        internal float m_position;
        internal bool m_active = true;
        internal bool m_completed;
        internal bool m_inSequence;
        internal TweenCallback m_onComplete;

        internal Tween()
        {
            DOTween.s_tweens.Add(this);
        }

        /// <summary>
        /// Moves to a time (clamped to the duration; kEpsilon short of a time counts as reaching it,
        /// so summed frame steps hit exact durations). Reaching the end calls OnComplete once.
        /// </summary>
        internal void Goto(float position, bool fireCallbacks)
        {
            position = position >= m_duration - kEpsilon ? m_duration : Math.Max(0f, position);
            m_position = position;
            Apply(position, fireCallbacks);
            if (m_active && position >= m_duration && !m_completed)
            {
                m_completed = true;
                if (m_onComplete != null)
                {
                    m_onComplete();
                }
            }
        }

        internal abstract void Apply(float position, bool fireCallbacks);

        internal virtual bool TargetDestroyed()
        {
            return false;
        }
    }

    /// <summary>
    /// Tweens one value from its start to its end with DOTween's default ease (OutQuad).
    /// </summary>
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> m_startup;
        private readonly UnityEngine.Object m_target;
        private Action<float> m_apply;

        internal Tweener(float duration, UnityEngine.Object target, Func<Action<float>> startup)
        {
            m_duration = Math.Max(0f, duration);
            m_target = target;
            m_startup = startup;
        }

        /// <summary>
        /// The first call reads the start value (DOTween reads it when the tween starts).
        /// </summary>
        internal override void Apply(float position, bool fireCallbacks)
        {
            if (TargetDestroyed())
            {
                return;
            }
            if (m_apply == null)
            {
                m_apply = m_startup();
            }
            float t = m_duration > 0f ? position / m_duration : 1f;
            m_apply(t * (2f - t));
        }

        internal override bool TargetDestroyed()
        {
            return !ReferenceEquals(m_target, null) && m_target == null;
        }
    }

    /// <summary>
    /// A timeline of tweens, intervals and callbacks, run linearly in the order they were added.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            public float Start;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }

        private readonly List<Entry> m_entries = new List<Entry>();

        internal Sequence()
        {
        }

        internal void Add(float start, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                tween.m_inSequence = true;
                DOTween.s_tweens.Remove(tween);
                m_duration = Math.Max(m_duration, start + tween.m_duration);
            }
            m_entries.Add(new Entry { Start = start, Tween = tween, Callback = callback });
        }

        internal override void Apply(float position, bool fireCallbacks)
        {
            for (int i = 0; i < m_entries.Count; i++)
            {
                Entry entry = m_entries[i];
                if (!m_active)
                {
                    return;
                }
                if (position + kEpsilon < entry.Start)
                {
                    continue;
                }
                if (entry.Tween != null)
                {
                    if (entry.Tween.m_active && !entry.Tween.m_completed)
                    {
                        entry.Tween.Goto(position - entry.Start, fireCallbacks);
                    }
                }
                else if (!entry.Fired)
                {
                    entry.Fired = true;
                    if (fireCallbacks && entry.Callback != null)
                    {
                        entry.Callback();
                    }
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            Engine.TweenUpdate += Update;
            Engine.ResetDone += KillAll;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DG.Tweening.Core.DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(duration, null, () => t => setter(startValue + (endValue - startValue) * t));
        }

        private static void KillAll()
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                tween.Kill();
            }
        }

        private static void Update()
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (!tween.m_active)
                {
                    continue;
                }
                if (tween.TargetDestroyed())
                {
                    tween.Kill();
                    continue;
                }
                tween.Goto(tween.m_position + Time.deltaTime, true);
                if (tween.m_completed)
                {
                    tween.Kill();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(duration, target, () =>
            {
                Vector3 start = target.position;
                return t =>
                {
                    Vector3 value = start + (endValue - start) * t;
                    target.position = snapping ? new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z)) : value;
                };
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.m_duration, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.m_duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.m_duration, null, callback);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Tweens autoplay, so this only returns the tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>
        /// Stops the tween without OnComplete; complete = true first jumps to the end.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && t.m_active)
            {
                t.Complete();
            }
            t.m_active = false;
            DOTween.s_tweens.Remove(t);
        }

        /// <summary>
        /// Jumps to the end and calls OnComplete; a sequence's own callbacks fire only with
        /// withCallbacks, as in DOTween.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            if (!t.m_active || t.m_completed)
            {
                return;
            }
            t.Goto(t.m_duration, withCallbacks);
            if (!t.m_inSequence)
            {
                t.Kill();
            }
        }
    }
}
