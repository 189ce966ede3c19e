/*
 * Runs free roaming as a game state. InitializeWorldState stores where and how to spawn the
 * player. A fresh OnEnter loads that level, sets the level audio and, if a player exists, enables
 * character input and makes the camera follow the player. Each update reads the stick and buttons,
 * but does nothing while an action event runs or when there is no player. Walking continues step
 * by step, because each move passes OnArrive as its callback and OnArrive starts the next move in
 * the direction currently held.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class WorldState : GameState {

    private LocationData m_location;
    private ActorData m_actorData;
    private EDirection m_direction;
    private Vector2Int m_spawnPosition;
    /// <summary>
    /// Seconds since entry or since the last menu opened. B and A act only once this exceeds
    /// m_blockPauseMenuTime (0.16 s).
    /// </summary>
    private float m_blockPauseMenuTimeCounter = 0;
    /// <summary>
    /// Direction read from the stick on the latest update. OnArrive uses it to chain the next step,
    /// and it becomes None once the stick is released.
    /// </summary>
    private EDirection m_controllerDirection;
    private float m_blockPauseMenuTime = 0.16f;
    public WorldState()
    {
    }

    /// <summary>
    /// Only stores the spawn data; the level loads in OnEnter.
    /// </summary>
    public void InitializeWorldState(LocationData location, ActorData actorData, EDirection actorDirection, Vector2Int characterSpawnPos)
    {
        m_location = location;
        m_actorData = actorData;
        m_direction = actorDirection;
        m_spawnPosition = characterSpawnPos;
    }

    public override GameStateManager.EGameState CurrentStateType()
    {
        return GameStateManager.EGameState.WorldState;
    }

    public override void OnEnter(bool isReturningFromState)
    {
        // Reset on every entry, including returns, so B and A are ignored for the first 0.16 s.
        m_blockPauseMenuTimeCounter = 0;

        if (isReturningFromState)
        {
            MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Character, true);
            // Level audio is re-evaluated on a return as well as on a fresh load.
            PlayLevelSoundEvents();
        }
        else
        {
            MonoSingleton<LevelManager>.Instance.LoadLevel(m_location, m_actorData, m_direction, m_spawnPosition);
            PlayLevelSoundEvents();

            // The camera follows only if the load spawned a player; LoadingOperation spawns none
            // without a character or a tile at the spawn position.
            if (MonoSingleton<EntityManager>.Instance.PlayerExist)
            {
                MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Character, true);

                MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
                MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(MonoSingleton<EntityManager>.Instance.PlayerActor.GridBehaviourInstance.transform);
            }
            
        }
    }

    private void PlayLevelSoundEvents()
    {
        if (!string.IsNullOrEmpty(MonoSingleton<LevelManager>.Instance.CurrentTileMap.LevelMusic))
        {
            MonoSingleton<AudioEventManager>.Instance.PlayMusicEvent(MonoSingleton<LevelManager>.Instance.CurrentTileMap.LevelMusic);
        }
        else if (MonoSingleton<AudioEventManager>.Instance.IsPlayingMusic)
        {
            MonoSingleton<AudioEventManager>.Instance.StopAllMusic();
        }

        if (!string.IsNullOrEmpty(MonoSingleton<LevelManager>.Instance.CurrentTileMap.LevelAmbience))
        {
            MonoSingleton<AudioEventManager>.Instance.PlayAmbienceEvent(MonoSingleton<LevelManager>.Instance.CurrentTileMap.LevelAmbience);
        }
        else if (MonoSingleton<AudioEventManager>.Instance.IsPlayingAmbience)
        {
            MonoSingleton<AudioEventManager>.Instance.StopAllAmbience();
        }
    }

    private void OpenMenu()
    {
        if (!MonoSingleton<ActionEventManager>.Instance.IsEventRunning)
        {
            MonoSingleton<UIManager>.Instance.ShowView(ViewType.PauseMenu);
        }
    }

    /// <summary>
    /// Horizontal input takes priority, so with both axes held only the left or right step is
    /// requested. LeftPressed decides the sign: any non-zero horizontal axis without LeftPressed
    /// counts as Right, and DownPressed works the same way for vertical.
    /// </summary>
    private void ListenPlayerMovement()
    {
        if (MonoSingleton<InputManager>.Instance.CharacterController.HorizontalAxis() != 0)
        {
            m_controllerDirection = MonoSingleton<InputManager>.Instance.CharacterController.LeftPressed ? EDirection.Left : EDirection.Right;
            MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.TryMoveToDirection(m_controllerDirection, GetCharacterMovementSpeed(), OnArrive);
        }
        else if (MonoSingleton<InputManager>.Instance.CharacterController.VerticalAxis() != 0)
        {
            m_controllerDirection = MonoSingleton<InputManager>.Instance.CharacterController.DownPressed ? EDirection.Down : EDirection.Up;
            MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.TryMoveToDirection(m_controllerDirection, GetCharacterMovementSpeed(), OnArrive);
        }
        else
        {
            m_controllerDirection = EDirection.None;
        }
    }

    private void ListenPlayerActions()
    {
        // Guarded like B, so the A that closed a menu does not start an event again.
        if (MonoSingleton<InputManager>.Instance.CharacterController.GetButtonDown(EButtonCode.A_Button) && m_blockPauseMenuTimeCounter > m_blockPauseMenuTime)
        {
            MonoSingleton<ActionEventManager>.Instance.CheckActionButtonEvent(MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.CurrentTile);
        }

        // Pressing X switches a moving agent to Fast and releasing it switches back.
        // GetCharacterMovementSpeed applies the same rule to each new step.
        if (MonoSingleton<InputManager>.Instance.CharacterController.GetButtonDown(EButtonCode.X_Button))
        {
            MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.UpdateSpeed(EntityAgent.ESpeed.Fast);
        }

        if(MonoSingleton<InputManager>.Instance.CharacterController.GetButtonUp(EButtonCode.X_Button))
        {
            MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.UpdateSpeed(EntityAgent.ESpeed.Normal);
        }
    }

    public override void OnUpdate()
    {
        // During an event the block timer also stops, so time spent in an event does not count
        // toward the 0.16 s.
        if (MonoSingleton<ActionEventManager>.Instance.IsEventRunning || !MonoSingleton<EntityManager>.Instance.PlayerExist)
        {
            return;
        }

        // The counter only grows until it passes the limit. At 60 fps it passes 0.16 on the tenth
        // update, which is the first update that accepts B or A.
        if (m_blockPauseMenuTimeCounter <= m_blockPauseMenuTime)
        {
            m_blockPauseMenuTimeCounter += MonoSingleton<TimeManager>.Instance.DeltaTime;
        }

        if (MonoSingleton<InputManager>.Instance.CharacterController.GetButtonDown(EButtonCode.B_Button) && m_blockPauseMenuTimeCounter > m_blockPauseMenuTime)
        {
            // Resetting here restarts the block for both B and A.
            m_blockPauseMenuTimeCounter = 0;

            OpenMenu();
        }

        ListenPlayerMovement();
        ListenPlayerActions();
    }

    /// <summary>
    /// Called when a step finishes. During an event, the player is set to idle facing the same way
    /// and the chain stops. Otherwise the next step is tried in the direction held now, at the
    /// current speed, and idle plays if that step cannot start.
    /// </summary>
    private void OnArrive(EntityAgent agent)
    {
        if(MonoSingleton<ActionEventManager>.Instance.IsEventRunning)
        {
            MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.PlayAnimation(EStates.Idle, MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.LookDirection, null);
            return;
        }

        bool success = MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.TryMoveToDirection(m_controllerDirection, GetCharacterMovementSpeed(), OnArrive);
        if(!success)
        {
            MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.PlayAnimation(EStates.Idle, MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.LookDirection, null);
        }

        return;
    }

    public override void OnPause()
    {
    }

    public override void OnExit()
    {
        MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Character, false);
    }

    /// <summary>
    /// Lets other code restart the 0.16 s block on B and A.
    /// </summary>
    public void RefreshBlockMenuTime()
    {
        m_blockPauseMenuTimeCounter = 0;
    }

    /// <summary>
    /// Returns Fast only while X is held and no event is running; otherwise it returns Normal.
    /// </summary>
    private EntityAgent.ESpeed GetCharacterMovementSpeed()
    {
        return MonoSingleton<InputManager>.Instance.CharacterController.GetButtonPressed(EButtonCode.X_Button) && !MonoSingleton<ActionEventManager>.Instance.IsEventRunning ? EntityAgent.ESpeed.Fast : EntityAgent.ESpeed.Normal;
    }
}
