/*
 * Front end for MasterAudio and a Unity AudioMixer. It keeps the name of the current music and
 * ambience clips so that repeated requests for the same clip are ignored. Stopping sets the clip
 * name to "Silence" and triggers that clip on the playlist controller. Volume setters and getters
 * convert between a 0 to MaxVolumeValue scale and the mixer parameters by an offset of
 * MaxVolumeValue.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Profiling;
using Random = UnityEngine.Random;

public class AudioEventManager : MonoSingleton<AudioEventManager>
{
    [SerializeField]
    private AudioMixer m_audioMixer;

    private const string SFXVolumeKey = "SFX_VOLUME";
    private const string MusicVolumeKey = "MUSIC_VOLUME";

    private string m_currentMusicClipName;
    private string m_currentAmbienceClipName;
    public bool IsPlayingMusic
    {
        get 
        {
            // "Silence" is the name that StopAllMusic stores, so this reads false only after a
            // stop and before the next different clip.
            return m_currentMusicClipName!="Silence";
        }
    }

    public bool IsPlayingAmbience
    {
        get
        {
            return m_currentAmbienceClipName != "Silence";
        }
    }

    public float MaxVolumeValue
    {
        get
        {
            // The width of the volume scale. A value of 60 on the scale maps to 0 on the mixer,
            // and 0 on the scale maps to -60.
            return 60;
        }
    }

    public float CurrentBGMVolume
    {
        get
        {
            float volume = 0;
            // The exposed parameter is read back and shifted up by MaxVolumeValue. For example, a
            // mixer value of -15 reports 45.
            m_audioMixer.GetFloat(AudioEventManager.MusicVolumeKey, out volume);
            return volume+MaxVolumeValue;
        }
    }

    public float CurrentSFXVolume
    {
        get
        {
            float volume = 0;
            m_audioMixer.GetFloat(AudioEventManager.SFXVolumeKey, out volume);
            return volume + MaxVolumeValue;
        }
    }

    private PlaylistController m_musicPlayListController;

    [SerializeField]
    private string m_musicControllerName = "PlaylistControllerMusic";

    [SerializeField]
    private string m_ambienceControllerName = "PlaylistControllerAmbience";
    
    public void PlayMusicEvent(string clipName)
    {
        // Asking again for the clip already stored does not restart it. Only a different name
        // triggers the playlist.
        if (clipName != m_currentMusicClipName)
        {
            m_currentMusicClipName = clipName;
            MasterAudio.TriggerPlaylistClip(m_musicControllerName, m_currentMusicClipName);
        }
    }

    public void PlaySoundEvent(string eventName)
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            MasterAudio.PlaySound(eventName);
        }
    }

    public void StopSoundEvent(string eventName)
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            MasterAudio.StopAllOfSound(eventName);
        }
    }

    public void PlayTransformSoundEvent(string eventName, Transform transform)
    {
        MasterAudio.PlaySound3DAtTransform(eventName, transform);
    }

    public void StopTransformSoundEvent(string eventName, Transform transform)
    {
        // Stops every sound MasterAudio has playing on the transform; eventName plays no part in
        // the call.
        MasterAudio.StopAllSoundsOfTransform(transform);
    }

    public void PlayPositionSoundEvent(string eventName, Vector3 worldPosition)
    {
        MasterAudio.PlaySound3DAtVector3(eventName, worldPosition);
    }

    public void StopAllMusic()
    {
        // The trigger runs even when the stored name is already "Silence", so calling this twice
        // sends the stop twice.
        m_currentMusicClipName = "Silence";
        MasterAudio.TriggerPlaylistClip(m_musicControllerName, m_currentMusicClipName);
    }

    public void PlayAmbienceEvent(string clipName)
    {
        if (clipName != m_currentAmbienceClipName)
        {
            m_currentAmbienceClipName = clipName;
            MasterAudio.TriggerPlaylistClip(m_ambienceControllerName, m_currentAmbienceClipName);
        }
    }

    public void StopAllAmbience()
    {
        m_currentAmbienceClipName = "Silence";
        MasterAudio.TriggerPlaylistClip(m_ambienceControllerName, m_currentAmbienceClipName);
    }

    private void Start()
    {
        if (PlaylistController.Instances.Count>0)
        {
            m_musicPlayListController = PlaylistController.Instances[0];
        }
    }

    private void Update()
    {

    }

    public void SFXVolumeChanged(float value)
    {
        // Inverse of CurrentSFXVolume: a value of 45 sets the mixer parameter to 45 - 60 = -15.
        m_audioMixer.SetFloat(SFXVolumeKey, value-MaxVolumeValue);
    }

    public void MusicVolumeChanged(float value)
    {
        m_audioMixer.SetFloat(MusicVolumeKey, value - MaxVolumeValue);
    }
}
