/*
 * Starts or stops rain through the shared rain manager as one scripted step, then finishes at
 * once. When m_stopRain is set, only the stop call runs and every other field is ignored.
 * Otherwise each serialized setting is pushed to the manager through a chain of setters, the rain
 * is started, and the generic rain sounds flag is applied last.
 */
using UnityEngine;

public class MakeRainAction : SingleChoiceAction
{
	[SerializeField]
	private bool m_stopRain;
	[SerializeField]
	private bool m_enableGenericRainSounds;
	[SerializeField]
	private bool m_enableWind;
	[SerializeField]
	[Range(0f,1f)]
	private float m_rainIntensity;
	[SerializeField]
	private float m_rainHeightMultiplier;
	[SerializeField]
	private float m_rainWidthMultiplier;
	[SerializeField]
	private int m_collisionMask;
	[SerializeField]
	private float m_collisionLifeTimeRain;
	[SerializeField]
	private float m_rainMistCollisionMultiplier;
	[SerializeField]
	private float m_rainMistThreshold;
	[SerializeField]
	private AudioClip m_rainSoundHeavy;
	[SerializeField]
	private AudioClip m_rainSoundLight;
	[SerializeField]
	private AudioClip m_rainSoundMedium;
	[SerializeField]
	private Vector2 m_windChangeInterval;
	[SerializeField]
	private AudioClip m_windSound;
	[SerializeField]
	private float m_windSoundVolumeModifier;
	[SerializeField]
	private Vector3 m_windSpeedRange;
	[Header("Make Rain Fields")]
	[SerializeField]
	private bool m_followCamera = true;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);
		
		if (m_stopRain)
		{
			MonoSingleton<RainManager>.Instance.StopRain();
		}
		else
		{
			// Each setter returns the object the next setter is called on, and MakeRain comes last
			// so it runs after all of these values are set.
			MonoSingleton<RainManager>.Instance.SetWindEnabled(m_enableWind)
				.SetFollowCamera(m_followCamera)
				.SetRainIntensity(m_rainIntensity)
				.SetRainHeightMultiplier(m_rainHeightMultiplier)
				.SetRainWidthMultiplier(m_rainWidthMultiplier)
				.SetCollisionMask(m_collisionMask)
				.SetCollisionLifeTimeRain(m_collisionLifeTimeRain)
				.SetRainMistCollisionMultiplier(m_rainMistCollisionMultiplier)
				.SetRainMistThreshold(m_rainMistThreshold)
				.SetRainAudio(m_rainSoundLight, m_rainSoundMedium, m_rainSoundHeavy)
				.SetWindChangeInterval(m_windChangeInterval)
				.SetWindSound(m_windSound)
				.SetWindSoundVolumeModifier(m_windSoundVolumeModifier)
				.SetWindSpeedRange(m_windSpeedRange)
				.MakeRain();
			MonoSingleton<RainManager>.Instance.SetSoundsEnabled(m_enableGenericRainSounds);
		}
		
		FinishAction();
	}
}
