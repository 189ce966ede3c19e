/*
 * Forwards calls to MasterAudio custom events, fired on this object's transform, or to
 * AudioEventManager music playback.
 */
using UnityEngine;

public class SoundEventReceiver : MonoBehaviour
{
    public void PlayAudioManagerEvent(string eventKey)
    {
        DarkTonic.MasterAudio.MasterAudio.FireCustomEvent(eventKey, transform, true);
    }

    public void PlayMusicEvent(string soundName)
    {
        AudioEventManager.Instance.PlayMusicEvent(soundName);
    }
}
