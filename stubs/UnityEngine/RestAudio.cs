// Stand-in for UnityEngine.AudioClip and AudioSource (Unity audio module): a source keeps its clip, volume and loop and "plays" on the frame loop's clock; nothing is heard.
namespace UnityEngine
{
    /// <summary>
    /// A sound asset. Its length is whatever the scene gave it; the setter is stand-in only.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// Plays its clip from Play until Stop, or until the clip's length has passed on Time.time when
    /// it does not loop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float m_volume = 1f;
        private bool m_playing;
        private float m_startTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>
        /// Clamped to 0..1, as in Unity.
        /// </summary>
        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp(value, 0f, 1f); }
        }

        public bool isPlaying
        {
            get { return m_playing && clip != null && (loop || Time.time < m_startTime + clip.length); }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        /// <summary>
        /// Counts as playing during the delay too.
        /// </summary>
        public void PlayDelayed(float delay)
        {
            m_playing = clip != null;
            m_startTime = Time.time + delay;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }
}
