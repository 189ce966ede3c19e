/*
 * Pool of CustomAudioSource instances plus a dedicated music source, all created as children of
 * this object in Init. Callers take a source with DequeueAudioSource and give it back through
 * AudioSourceEndedCallback. Clips are looked up by asset name in a dictionary that Init fills from
 * the serialized array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
    [SerializeField]
    private AudioClip[] m_audioClips;
    [SerializeField]
    private CustomAudioSource m_audioSourcePrefab;
    [SerializeField]
    private int m_preloadedAudioSources = 5;
    private Queue<CustomAudioSource> m_audioSourcesQueue;

    private Dictionary<string, AudioClip> m_audioClipsDict;

    private CustomAudioSource m_musicAudiosource;

    private IEnumerator m_musicCoroutine;

    public CustomAudioSource MusicAudioSource
    {
        get
        {
            return m_musicAudiosource;
        }
        set
        {
            m_musicAudiosource = value;
        }
    }

    protected override void Init ()
    {
        // The base initialisation runs before the music source, the dictionary and the pool are
        // built.
        base.Init();
        m_musicAudiosource = Instantiate<CustomAudioSource>(m_audioSourcePrefab, transform.position, Quaternion.identity);
        m_musicAudiosource.name = "MusicAudioSource";
        m_musicAudiosource.transform.SetParent(transform);
        m_audioClipsDict = new Dictionary<string, AudioClip>();
        m_audioSourcesQueue = new Queue<CustomAudioSource>();
        for (int j=0; j<m_preloadedAudioSources; j++)
        {
            this.CreateAudioSource();
        }

        // Null entries are skipped. When two clips share a name, the first one in the array is
        // kept and later ones are ignored.
        foreach (AudioClip clip in m_audioClips)
        {
            if (clip)
            {
                if (m_audioClipsDict.ContainsKey(clip.name))
                {
                    continue;
                }
                m_audioClipsDict.Add(clip.name, clip);
            }
        }
    }

    public void PlayMusic (string soundKey)
    {
       
    }

    public void StopMusic (float seconds)
    {

    }

    IEnumerator CrossFadeMusic (string newMusicId, float finalVolume, float seconds)
    {
        // Lowers the volume by deltaTime / seconds each frame. With seconds = 2, a full volume of
        // 1 reaches 0 after about two seconds. The loop ends if the source is destroyed.
        while (m_musicAudiosource && m_musicAudiosource.AudioSource.volume > 0)
        {
            m_musicAudiosource.AudioSource.volume -= Time.deltaTime / seconds;
            yield return new WaitForSeconds(0);
        }

        if (m_musicAudiosource)
        {
            m_musicAudiosource.StopSound(false);
        }
        // An unknown ID leaves the music source stopped, and the fade-in below then raises the
        // volume of a silent source.
        if (m_audioClipsDict.ContainsKey(newMusicId))
        {
            m_musicAudiosource.PlaySound(m_audioClipsDict[newMusicId], 0, true);
        }
        else
        {
            if (m_musicAudiosource != null)
            {
                m_musicAudiosource.StopSound(false);
            }
        }
        // Fade-in at the same rate up to finalVolume. The last step can overshoot finalVolume by
        // up to one frame's increment.
        while (m_musicAudiosource && m_musicAudiosource.AudioSource.volume < finalVolume)
        {
            m_musicAudiosource.AudioSource.volume += Time.deltaTime / seconds;
            yield return new WaitForSeconds(0);
        }
    }

    public CustomAudioSource DequeueAudioSource()
    {
        // An empty pool grows by one new source, which is enqueued and dequeued at once, so the
        // caller always gets a source.
        if (m_audioSourcesQueue.Count!=0)
        {
            return m_audioSourcesQueue.Dequeue();
        }
        else
        {
            this.CreateAudioSource();
            return m_audioSourcesQueue.Dequeue();
        }
    }

    private CustomAudioSource CreateAudioSource()
    {
        CustomAudioSource audioSource = Instantiate<CustomAudioSource>(m_audioSourcePrefab, transform.position, Quaternion.identity);
        m_audioSourcesQueue.Enqueue(audioSource);
        audioSource.transform.SetParent(transform);
        return audioSource;
    }

    public CustomAudioSource Play2dSound (string soundKey, float volume, bool looping = false)
    {
       return null;
    }

   
    public CustomAudioSource Play3dSound (string soundKey, float volume, GameObject sourceObj, bool looping = false)
    {
        return null;
    }

    public CustomAudioSource Play3dSound(string soundKey, float volume, Vector3 position, bool looping = false)
    {
        return null;
    }

    /// <summary>
    /// Sources go back to the end of the queue, and nothing stops the same source from being
    /// enqueued twice.
    /// </summary>
    public void AudioSourceEndedCallback (CustomAudioSource audioSource)
    {
        m_audioSourcesQueue.Enqueue(audioSource);
    }
}
