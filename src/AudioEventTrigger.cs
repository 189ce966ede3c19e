/*
 * Component that drives AudioEventManager from its enable and disable events. Each clip name or
 * stop flag set in the inspector turns into one manager call.
 */
using UnityEngine;

public class AudioEventTrigger : MonoBehaviour
{
    [Header("On Enable Events")]
    [SerializeField]
    private string m_sfxClipName;

    [SerializeField]
    private string m_musicClipName;

    [SerializeField]
    private string m_ambienceClipName;

    [SerializeField]
    private bool m_stopAllMusicOnEnable;

    [SerializeField]
    private bool m_stopAllAmbienceOnEnable;

    [Header("On Disable Events")]
    [SerializeField]
    private bool m_stopAllMusicOnDisable;

    [SerializeField]
    private bool m_stopAllAmbienceOnDisable;

    public bool HasOnEnableSFX
    {
        get
        {
            return !string.IsNullOrEmpty(m_sfxClipName);
        }
    }

    public bool HasOnEnableMusic
    {
        get
        {
            return !string.IsNullOrEmpty(m_musicClipName);
        }
    }

    public bool HasOnEnableAmbience
    {
        get
        {
            return !string.IsNullOrEmpty(m_ambienceClipName);
        }
    }

    private void OnEnable()
    {
        // Stops run before plays, so a trigger with a stop flag and a clip set ends up playing the
        // new clip. After a stop the stored name is "Silence", so the new name always differs and
        // is triggered.
        if (m_stopAllMusicOnEnable)
        {
            AudioEventManager.Instance.StopAllMusic();
        }

        if (m_stopAllAmbienceOnEnable)
        {
            AudioEventManager.Instance.StopAllAmbience();
        }

        if (HasOnEnableSFX)
        {
            AudioEventManager.Instance.PlaySoundEvent(m_sfxClipName);
        }

        if (HasOnEnableMusic)
        {
            AudioEventManager.Instance.PlayMusicEvent(m_musicClipName);
        }

        if (HasOnEnableAmbience)
        {
            AudioEventManager.Instance.PlayAmbienceEvent(m_ambienceClipName);
        }
    }

    /// <summary>
    /// Disabling only stops audio. Sounds started on enable are not stopped unless the stop flags
    /// are set.
    /// </summary>
    private void OnDisable()
    {
        if (m_stopAllMusicOnDisable)
        {
            AudioEventManager.Instance.StopAllMusic();
        }

        if (m_stopAllAmbienceOnDisable)
        {
            AudioEventManager.Instance.StopAllAmbience();
        }
    }
}
