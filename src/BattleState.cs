/*
 * Runs a battle as a game state, using the event container, battle field prefab, data and options
 * that InitializeBattleState stores beforehand. On a fresh enter it sets up the battle's audio,
 * hides the morale icons, instantiates and starts the battle field, and tries to start the autorun
 * event. It also moves the world camera to the field's position and saves the camera size and a
 * target for the player entity. OnExit undoes this: it stops audio, destroys the field, and
 * restores the supplied camera position, the player target, the boundaries and the saved size.
 * Returning from another state only re-enables battle input.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System;
using UnityEngine;

public class BattleState : GameState
{
	/// <summary>
	/// The instantiated battle field, set on a fresh OnEnter and destroyed and cleared in OnExit.
	/// </summary>
	private BattleField m_currentBattle;

	private BattleField m_battleFieldPrefab;

	private EventContainer m_battleEventContainer;

	private BattleFieldData m_battleFieldData;

	private bool m_autoRunTurns;

	private string m_startWithAllyId;

	private Action<bool> m_onBattleFinish;

	/// <summary>
	/// Where the camera goes back to on exit; the caller supplies it, and OnEnter does not read it
	/// from the camera.
	/// </summary>
	private Vector3 m_cachedCameraPosition;

	private float m_cachedCameraSize;

	/// <summary>
	/// Holds the player entity's transform so OnExit can re-add it as the camera target after
	/// RemoveAllCameraTargets has cleared it.
	/// </summary>
	private Com.LuisPedroFonseca.ProCamera2D.CameraTarget m_cachedCameraTarget;

	private bool m_preventStatModifications;

	private bool m_ignoreRewardScreen;

	public BattleField CurrentBattle
	{
		get
		{
			return m_currentBattle;
		}
	}

	/// <summary>
	/// Must run before OnEnter, which reads every value stored here; this method only stores them
	/// and starts nothing.
	/// </summary>
	public void InitializeBattleState(EventContainer eventContainer, BattleField prefab, BattleFieldData battleFieldData, string startWithAllyId, bool autoRunTurns, Vector3 cachedCameraPosition, bool preventStatModifications, bool ignoreRewardScreen)
	{
		m_battleEventContainer = eventContainer;
		m_battleFieldPrefab = prefab;
		m_battleFieldData = battleFieldData;
		m_autoRunTurns = autoRunTurns;
		m_startWithAllyId = startWithAllyId;
		m_cachedCameraPosition = cachedCameraPosition;
		m_preventStatModifications = preventStatModifications;
		m_ignoreRewardScreen = ignoreRewardScreen;
	}

	public override GameStateManager.EGameState CurrentStateType()
	{
		return GameStateManager.EGameState.BattleState;
	}

	public override void OnEnter(bool isReturningFromState)
	{
		// When returning from another state the existing battle field, audio and camera setup are
		// kept, so only input is switched back on.
		if (isReturningFromState)
		{
			MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Battle, true);
			return;
		}
		MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Battle, true);
		PlayBattleSoundEvents();
		MonoSingleton<UIManager>.Instance.GetView<MoraleView>(ViewType.MoraleHud).SetIconContainerVisible(false);
		m_currentBattle = UnityEngine.Object.Instantiate(m_battleFieldPrefab);
		ActionEvent actionEvent = new ActionEvent(m_battleEventContainer);
		// The field is given its data and options before StartBattle, so turns begin on a
		// configured field.
		m_currentBattle.Initialize(m_battleFieldData, m_preventStatModifications, m_ignoreRewardScreen);
		m_currentBattle.StartBattle(m_startWithAllyId, m_autoRunTurns);
		MonoSingleton<ActionEventManager>.Instance.TryStartEvent(actionEvent, EEventTrigger.Autorun);
		// The field sits at x and y 9999 with z 0, while the camera moves to the same x and y at z
		// -10.
		Vector3 battlePosition = new Vector3(9999f, 9999f, -10f);
		m_currentBattle.transform.position = new Vector3(battlePosition.x, battlePosition.y, 0f);
		// Numeric boundaries are switched off so they do not clamp the camera away from the battle
		// position.
		MonoSingleton<CameraManager>.Instance.WorldCamera.GetComponent<ProCamera2DNumericBoundaries>().UseNumericBoundaries = false;
		m_cachedCameraTarget = new Com.LuisPedroFonseca.ProCamera2D.CameraTarget
		{
			TargetTransform = MonoSingleton<EntityManager>.Instance.PlayerEntity.transform
		};
		// Clearing targets stops the camera from following the player away from the battle
		// position.
		MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
		MonoSingleton<CameraManager>.Instance.WorldCamera.MoveCameraInstantlyToPosition(battlePosition);
		// Stores the current size before it is replaced with 190, so OnExit can put it back.
		m_cachedCameraSize = MonoSingleton<CameraManager>.Instance.GetOrthographicSize();
		MonoSingleton<CameraManager>.Instance.SetCameraSize(190f);
	}

	/// <summary>
	/// Handles music and ambience the same way: a non-empty key in BattleSoundConfig plays that
	/// event, and a null config or empty key stops whatever is already playing.
	/// </summary>
	private void PlayBattleSoundEvents()
	{
		if (m_battleFieldData.BattleSoundConfig != null && !string.IsNullOrEmpty(m_battleFieldData.BattleSoundConfig.MusicKey))
		{
			MonoSingleton<AudioEventManager>.Instance.PlayMusicEvent(m_battleFieldData.BattleSoundConfig.MusicKey);
		}
		else if (MonoSingleton<AudioEventManager>.Instance.IsPlayingMusic)
		{
			MonoSingleton<AudioEventManager>.Instance.StopAllMusic();
		}
		if (m_battleFieldData.BattleSoundConfig != null && !string.IsNullOrEmpty(m_battleFieldData.BattleSoundConfig.AmbienceKey))
		{
			MonoSingleton<AudioEventManager>.Instance.PlayAmbienceEvent(m_battleFieldData.BattleSoundConfig.AmbienceKey);
		}
		else if (MonoSingleton<AudioEventManager>.Instance.IsPlayingAmbience)
		{
			MonoSingleton<AudioEventManager>.Instance.StopAllAmbience();
		}
	}

	/// <summary>
	/// Relies on a fresh OnEnter having run, since m_currentBattle and m_cachedCameraTarget are
	/// only set there.
	/// </summary>
	public override void OnExit()
	{
		MonoSingleton<AudioEventManager>.Instance.StopAllAmbience();
		MonoSingleton<AudioEventManager>.Instance.StopAllMusic();
		MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Battle, false);
		UnityEngine.Object.Destroy(m_currentBattle.gameObject);
		m_currentBattle = null;
		// Reverses OnEnter's camera steps: clear the targets, jump to the cached position, then
		// follow the player again with boundaries on.
		MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
		MonoSingleton<CameraManager>.Instance.WorldCamera.MoveCameraInstantlyToPosition(m_cachedCameraPosition);
		MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(m_cachedCameraTarget.TargetTransform);
		MonoSingleton<CameraManager>.Instance.WorldCamera.GetComponent<ProCamera2DNumericBoundaries>().UseNumericBoundaries = true;
		MonoSingleton<CameraManager>.Instance.SetCameraSize(m_cachedCameraSize);
		// Both follow smoothness values are set to zero here and are not returned to any earlier
		// values.
		MonoSingleton<CameraManager>.Instance.WorldCamera.HorizontalFollowSmoothness = 0f;
		MonoSingleton<CameraManager>.Instance.WorldCamera.VerticalFollowSmoothness = 0f;
		MonoSingleton<UIManager>.Instance.GetView<MoraleView>(ViewType.MoraleHud).SetIconContainerVisible(true);
	}

	public override void OnUpdate()
	{
	}

	public override void OnPause()
	{
	}
}
