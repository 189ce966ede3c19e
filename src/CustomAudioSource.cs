using System.Collections;
using UnityEngine;

/// <summary>
/// AudioManager's pooled wrapper around an AudioSource: plays a clip after a delay, optionally
/// looping, and stops it, optionally fading out. A clip that plays to its end hands the source back
/// to the pool.
/// </summary>
public class CustomAudioSource : MonoBehaviour
{
    [SerializeField] private AudioSource m_audioSource;
    [SerializeField] private float m_fadeOutDuration = 0.5f;

    private Coroutine m_playback;

    /// <summary>
    /// Exposed so AudioManager can fade the volume itself.
    /// </summary>
    public AudioSource AudioSource
    {
        get { return m_audioSource; }
    }

    /// <summary>
    /// The delay is in real seconds, as sound plays on whatever the time scale. The volume is left
    /// as it is, so a cross-fade can raise it from 0.
    /// </summary>
    public void PlaySound(AudioClip clip, float delay, bool loop)
    {
        StopPlayback();
        m_audioSource.clip = clip;
        m_audioSource.loop = loop;
        m_playback = StartCoroutine(Play(delay));
    }

    /// <summary>
    /// A stopped source stays with whoever holds it; only a clip that ends returns it to the pool,
    /// so the music source never joins the pool.
    /// </summary>
    public void StopSound(bool fadeOut)
    {
        StopPlayback();
        if (fadeOut)
        {
            m_playback = StartCoroutine(FadeOut());
        }
        else
        {
            m_audioSource.Stop();
        }
    }

    private IEnumerator Play(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSecondsRealtime(delay);
        }

        m_audioSource.Play();
        if (m_audioSource.loop)
        {
            yield break;
        }

        yield return new WaitForSecondsRealtime(m_audioSource.clip.length);
        m_playback = null;
        m_audioSource.Stop();
        MonoSingleton<AudioManager>.Instance.AudioSourceEndedCallback(this);
    }

    private IEnumerator FadeOut()
    {
        float startVolume = m_audioSource.volume;
        while (m_audioSource.volume > 0f)
        {
            m_audioSource.volume -= startVolume * Time.deltaTime / m_fadeOutDuration;
            yield return null;
        }

        m_audioSource.Stop();
        m_playback = null;
    }

    private void StopPlayback()
    {
        if (m_playback != null)
        {
            StopCoroutine(m_playback);
            m_playback = null;
        }
    }
}
