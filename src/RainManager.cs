/*
 * Spawns and removes a 2D rain effect. The chained setters store settings, and each returns the
 * singleton so calls can be strung together. MakeRain copies the stored fields onto a new instance
 * of the rain prefab. MakeRainDefaultPreset uses fixed values instead. Both create rain only when
 * none is tracked and none exists in the scene. StopRain destroys the tracked instance, or else
 * any one found in the scene. SetSoundsEnabled works only on the tracked instance.
 */
using UnityEngine;

using DigitalRuby.RainMaker;
public class RainManager : MonoSingleton<RainManager>
{
    [SerializeField]
    private RainScript2D m_rainPrefab;
    private RainScript2D m_currentRainInstance;

    private float m_rainIntensity;
    private float m_rainHeightMultiplier;
    private float m_rainWidthMultiplier;
    private int m_collisionMask;
    private float m_collisionLifeTimeRain;
    private Vector2 m_windChangeInterval;
    private float m_windSoundVolumeModifier;

    /// <summary>
    /// The only setting with a non-zero default. Intensity, multipliers, mask and intervals start
    /// at zero until their setters run.
    /// </summary>
    private bool m_followCamera = true;

    // -----------------------------------------------------------------------------------------------------------------
    // Setter Methods
    // -----------------------------------------------------------------------------------------------------------------
    public RainManager SetWindEnabled(bool enabled)
    {
        // Returns the singleton Instance rather than this. Chains work only while both are the
        // same object.
        return Instance;
    }

    /// <summary>
    /// Setters change fields only. An instance already raining is not updated, because MakeRain
    /// reads these fields only when it creates one.
    /// </summary>
    public RainManager SetFollowCamera(bool follow)
    {
        m_followCamera = follow;
        return Instance;
    }

    public RainManager SetRainIntensity(float intensity)
    {
        m_rainIntensity = intensity;
        return Instance;
    }

    public RainManager SetRainHeightMultiplier(float multiplier)
    {
        m_rainHeightMultiplier = multiplier;
        return Instance;
    }

    public RainManager SetRainWidthMultiplier(float multiplier)
    {
        m_rainWidthMultiplier = multiplier;
        return Instance;
    }

    public RainManager SetCollisionMask(int collisionMask)
    {
        m_collisionMask = collisionMask;
        return Instance;
    }

    public RainManager SetCollisionLifeTimeRain(float value)
    {
        m_collisionLifeTimeRain = value;
        return Instance;
    }

    public RainManager SetRainMistCollisionMultiplier(float value)
    {
        return Instance;
    }

    public RainManager SetRainMistThreshold(float value)
    {
        return Instance;
    }

    public RainManager SetRainAudio(AudioClip light, AudioClip medium, AudioClip heavy)
    {
        return Instance;
    }

    public RainManager SetWindChangeInterval(Vector2 interval)
    {
        m_windChangeInterval = interval;
        return Instance;
    }

    public RainManager SetWindSound(AudioClip clip)
    {
        return Instance;
    }

    public RainManager SetWindSoundVolumeModifier(float modifier)
    {
        m_windSoundVolumeModifier = modifier;
        return Instance;
    }

    public RainManager SetWindSpeedRange(Vector3 range)
    {
        return Instance;
    }

    /// <summary>
    /// Enabled / Disable all sounds during rain
    /// </summary>
    /// <param name="enabled">Enable or disable?</param>
    public void SetSoundsEnabled(bool enabled)
    {
        // Rain found in the scene but not created here is not reached by this call.
        if(m_currentRainInstance != null)
        {
            m_currentRainInstance.SetSoundsEnabled(enabled);
        }
    }

    public void MakeRainDefaultPreset()
    {
        // Rain placed by other code also blocks creating a second instance.
        RainScript2D existingRain = FindObjectOfType<RainScript2D>();
        if (m_currentRainInstance == null && existingRain == null)
        {
            // Create rain
            m_currentRainInstance = Instantiate(m_rainPrefab);

            m_currentRainInstance.Initialize();
            m_currentRainInstance.Camera = CameraManager.Instance.WorldCamera.GameCamera;
            m_currentRainInstance.FollowCamera = true;
            // Unlike MakeRain, this preset turns sounds on explicitly.
            m_currentRainInstance.SetSoundsEnabled(true);
            m_currentRainInstance.EnableWind = false;
            // Fixed preset values that take no notice of the fields set through the setters.
            m_currentRainInstance.RainIntensity = 0.28f;
            m_currentRainInstance.RainHeightMultiplier = 1.5f;
            m_currentRainInstance.RainWidthMultiplier = 2.0f;
            m_currentRainInstance.CollisionMask = 0;
            m_currentRainInstance.CollisionLifeTimeRain = 2f;
            m_currentRainInstance.RainMistCollisionMultiplier = 0f;
            m_currentRainInstance.RainMistThreshold = 1.0f; // just high enough so RainMistCollisionMultiplier is not used
            m_currentRainInstance.WindChangeInterval = new Vector2(5f, 30f);
            m_currentRainInstance.WindSoundVolumeModifier = 0f;
            m_currentRainInstance.WindSpeedRange = new Vector3(0f, 0f, 0f);
            // Must run after m_currentRainInstance is assigned, because it reads that field.
            DrawOverEverything();
        }
    }

    /// <summary>
    /// Makes rain with configured parameters.
    /// </summary>
    public void MakeRain()
    {
        RainScript2D existingRain = FindObjectOfType<RainScript2D>();
        if (m_currentRainInstance == null && existingRain == null)
        {
            // Create rain
            m_currentRainInstance = Instantiate(m_rainPrefab);

            m_currentRainInstance.Initialize();
            m_currentRainInstance.Camera = CameraManager.Instance.WorldCamera.GameCamera;
            m_currentRainInstance.EnableWind = false;
            // MakeRain takes follow-camera, intensity, size, collision and wind values from the
            // stored fields. The mist and wind speed values stay fixed.
            m_currentRainInstance.FollowCamera = m_followCamera;
            m_currentRainInstance.RainIntensity = m_rainIntensity;
            m_currentRainInstance.RainHeightMultiplier = m_rainHeightMultiplier;
            m_currentRainInstance.RainWidthMultiplier = m_rainWidthMultiplier;
            m_currentRainInstance.CollisionMask = m_collisionMask;
            m_currentRainInstance.CollisionLifeTimeRain = m_collisionLifeTimeRain;
            m_currentRainInstance.RainMistCollisionMultiplier = 0f;
            m_currentRainInstance.RainMistThreshold = 1.0f; // just high enough so RainMistCollisionMultiplier is not used
            m_currentRainInstance.WindChangeInterval = m_windChangeInterval;
            m_currentRainInstance.WindSoundVolumeModifier = m_windSoundVolumeModifier;
            m_currentRainInstance.WindSpeedRange = new Vector3(0f, 0f, 0f);

            DrawOverEverything();
        }
    }

    /// <summary>
    /// Stops rain if it's being made
    /// </summary>
    public void StopRain()
    {
        if (m_currentRainInstance != null)
        {
            // Unity destroys the object at the end of the frame. Until then this field and
            // FindObjectOfType still see it, so MakeRain in the same frame creates nothing.
            Destroy(m_currentRainInstance.gameObject);
        }
        else
        {
            // Covers rain that this manager did not create. Only one found object is removed.
            RainScript2D existingRain = FindObjectOfType<RainScript2D>();
            if (existingRain != null)
            {
                Destroy(existingRain.gameObject);
            }
        }
    }

    /// <summary>
    /// Auxiliar method that renders particles over everything 
    /// </summary>
    private void DrawOverEverything()
    {
        // GetComponentsInChildren also returns systems on the root object itself.
        ParticleSystem[] rainParticles = m_currentRainInstance.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem rain in rainParticles)
        {
            // 9000 puts the particles after renderers with a lower sorting order in the same
            // sorting layer.
            rain.GetComponent<Renderer>().sortingOrder = 9000;
        }
    }
}
