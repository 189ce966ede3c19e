// Stand-in for DarkTonic.MasterAudio (Master Audio): nothing is heard; it keeps which sounds were played and are playing, the custom events fired and each playlist's clip.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
    }

    public static class MasterAudio
    {
        /// <summary>
        /// Stand-in only: every sound played, in order.
        /// </summary>
        public static List<string> PlayedSounds = new List<string>();

        /// <summary>
        /// Stand-in only: sounds played and not stopped since.
        /// </summary>
        public static HashSet<string> Playing = new HashSet<string>();

        /// <summary>
        /// Stand-in only: every custom event fired, in order.
        /// </summary>
        public static List<string> FiredEvents = new List<string>();

        private static readonly Dictionary<Transform, List<string>> s_byTransform = new Dictionary<Transform, List<string>>();

        public static PlaySoundResult PlaySound(string sType)
        {
            PlayedSounds.Add(sType);
            Playing.Add(sType);
            return new PlaySoundResult();
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans)
        {
            List<string> sounds;
            if (!s_byTransform.TryGetValue(sourceTrans, out sounds))
            {
                sounds = new List<string>();
                s_byTransform.Add(sourceTrans, sounds);
            }
            sounds.Add(sType);
            return PlaySound(sType);
        }

        public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition)
        {
            return PlaySound(sType);
        }

        public static void StopAllOfSound(string sType)
        {
            Playing.Remove(sType);
        }

        /// <summary>
        /// Stops the sounds played at this transform.
        /// </summary>
        public static void StopAllSoundsOfTransform(Transform sourceTrans)
        {
            List<string> sounds;
            if (s_byTransform.TryGetValue(sourceTrans, out sounds))
            {
                s_byTransform.Remove(sourceTrans);
                foreach (string sound in sounds)
                {
                    Playing.Remove(sound);
                }
            }
        }

        public static void FireCustomEvent(string customEventName, Transform originObject, bool logDupe = true)
        {
            FiredEvents.Add(customEventName);
        }

        /// <summary>
        /// Sets the clip of the playlist controller with that name; logs an error when there is none.
        /// </summary>
        public static void TriggerPlaylistClip(string playlistControllerName, string clipName)
        {
            PlaylistController controller = PlaylistController.Instances.Find(c => c.name == playlistControllerName);
            if (controller == null)
            {
                Debug.LogError("No playlist controller named " + playlistControllerName);
                return;
            }
            controller.CurrentClip = clipName;
        }
    }

    /// <summary>
    /// A music or ambience playlist, named after its GameObject; registered while it exists.
    /// </summary>
    public class PlaylistController : MonoBehaviour
    {
        private static readonly List<PlaylistController> s_instances = new List<PlaylistController>();

        public static List<PlaylistController> Instances
        {
            get { return s_instances; }
        }

        /// <summary>
        /// Stand-in only: the clip last triggered ("Silence" is just another clip name here).
        /// </summary>
        public string CurrentClip { get; set; }

        private void Awake()
        {
            s_instances.Add(this);
        }

        private void OnDestroy()
        {
            s_instances.Remove(this);
        }
    }
}
