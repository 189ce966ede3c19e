// Stand-in for DigitalRuby.RainMaker.RainScript2D (Rain Maker): keeps the rain settings the code sets; no rain is drawn or heard.
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript2D : MonoBehaviour
    {
        public Camera Camera;
        public bool FollowCamera = true;
        public bool EnableWind = true;
        public float RainIntensity;
        public float RainHeightMultiplier = 0.15f;
        public float RainWidthMultiplier = 1.5f;
        public LayerMask CollisionMask;
        public float CollisionLifeTimeRain = 0.02f;
        public float RainMistCollisionMultiplier = 0.75f;
        public float RainMistThreshold = 0.5f;
        public Vector2 WindChangeInterval = new Vector2(5f, 30f);
        public float WindSoundVolumeModifier = 0.5f;
        public Vector3 WindSpeedRange = new Vector3(50f, 500f, 500f);

        /// <summary>
        /// Stand-in only: true once Initialize has run.
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// Stand-in only: the value last given to SetSoundsEnabled.
        /// </summary>
        public bool SoundsEnabled { get; private set; }

        public void Initialize()
        {
            Initialized = true;
        }

        public void SetSoundsEnabled(bool enabled)
        {
            SoundsEnabled = enabled;
        }
    }
}
