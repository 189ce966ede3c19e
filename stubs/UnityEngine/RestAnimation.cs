// Stand-in for UnityEngine.Animation, AnimationClip, AnimationState, Animator and RuntimeAnimatorController (Unity animation module): they keep clips, triggers, parameters and play times on the frame loop's clock; nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A clip asset. Its length is whatever the scene gave it; the setter is stand-in only.
    /// </summary>
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// The clips of an Animator's controller; the setter of animationClips is stand-in only.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    /// <summary>
    /// One clip of a legacy Animation. It plays from Time.time when started and ends when its
    /// clip's length has passed.
    /// </summary>
    [System.Serializable]
    public class AnimationState
    {
        private bool m_playing;
        private float m_startTime;
        private float m_time;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public int layer { get; set; }
        public float weight { get; set; } = 1f;
        public float length { get { return clip.length; } }

        public float time
        {
            get { return m_playing ? Time.time - m_startTime : m_time; }
            set { m_time = value; m_startTime = Time.time - value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool IsRunning { get { return m_playing && time < length; } }

        internal void Begin()
        {
            m_playing = true;
            time = 0f;
        }

        internal void End()
        {
            m_playing = false;
            m_time = 0f;
        }
    }

    /// <summary>
    /// Legacy clip player: Play starts a clip (stopping the others on its layer) and IsPlaying stays
    /// true until the clip's length has passed on Time.time.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_states = new List<AnimationState>();

        /// <summary>
        /// The default clip, played by Play().
        /// </summary>
        public AnimationClip clip { get; set; }

        public bool isPlaying { get { return m_states.Exists(s => s.IsRunning); } }

        public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = this[newName];
            if (state == null)
            {
                state = new AnimationState { name = newName };
                m_states.Add(state);
            }

            state.clip = clip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }

            if (this[clip.name] == null)
            {
                AddClip(clip, clip.name);
            }

            return Play(clip.name);
        }

        /// <summary>
        /// As in Unity, a clip that is still playing goes on without rewinding.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }

            foreach (AnimationState other in m_states)
            {
                if (other != state && other.layer == state.layer)
                {
                    other.End();
                }
            }

            if (!state.IsRunning)
            {
                state.Begin();
            }

            return true;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.IsRunning;
        }

        public void Stop()
        {
            m_states.ForEach(s => s.End());
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state != null)
            {
                state.End();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_states.GetEnumerator();
        }
    }

    /// <summary>
    /// Keeps its controller and the triggers it was sent. It is initialized while it
    /// has a controller and is active and enabled.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool isInitialized { get { return runtimeAnimatorController != null && isActiveAndEnabled; } }

        /// <summary>
        /// Stand-in only: the last trigger set.
        /// </summary>
        public string LastTrigger { get; private set; }

        /// <summary>
        /// Stand-in only: every trigger set, in order.
        /// </summary>
        public List<string> Triggers { get; private set; } = new List<string>();

        public void SetTrigger(string name)
        {
            LastTrigger = name;
            Triggers.Add(name);
        }
    }
}
