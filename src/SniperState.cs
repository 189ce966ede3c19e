/*
 * Runs the sniper mini-game as a game state. InitializeSniperState must run first, because it
 * stores the level, the limits and the menu view that status changes and OnExit rely on. A fresh
 * entry loads the level, sets the level audio, spawns the sniper agent, points the camera at the
 * agent's pivot and shows the menu. Each update counts down the optional timer, sways the pivot
 * and forwards stick input to the agent. It then advances a status machine from Idle through a
 * shot, a recoil-driven Reloading phase and a 1.5-second WaitingTime back to Idle, and reports
 * results through the public callbacks.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System;
using UnityEngine;

public class SniperState : GameState {

    private LocationData m_location;
    private ESniperStatus m_sniperStatus;

    private Tile m_sniperStartingTile;

    private SniperBoundings m_sniperBoundings;

    private SniperAgent m_sniperAgent;

    private Vector2Int m_sniperPosition;

    /// <summary>
    /// Per-axis sway amplitude of the camera pivot. OnUpdate eases it toward the agent's
    /// BreathMaxSpeed in Idle and toward zero in Breathing.
    /// </summary>
    private Vector2 m_currentBreathSpeed;
    /// <summary>
    /// Angular speed of the focus-bar sine; a value of 4 gives one full cycle about every 1.57
    /// seconds.
    /// </summary>
    private float m_breathDifficulty = 4f;

    /// <summary>
    /// Receives the killed actor and the number of enemies left after the decrement. For example,
    /// with 3 enemies left it receives the actor and 2.
    /// </summary>
    public Action<Actor, int> OnActorKilledCallBack;
    /// <summary>
    /// Invoked with the remaining bullet count once the recoil settles, not at the moment of
    /// firing.
    /// </summary>
    public Action<int> OnBulletQuantityChangedCallBack;
    /// <summary>
    /// Fires on the frame the enabled timer first drops to zero or below.
    /// </summary>
    public Action OnSniperOutOfTime;

    //Values
    private int m_bulletQuantity = 0;
    private int m_enemiesQuantity;
    private float m_currentFocus;

    //Impulse Vars
    private float m_reloadingImpulseMaxVelocity = 120f;
    /// <summary>
    /// Vertical recoil offset added to the pivot's sway target. A shot sets the velocity to 120,
    /// and Reloading integrates both values until the offset is back at zero.
    /// </summary>
    private float m_currentImpulseOffset = 0f;
    private float m_currentImpulseVelocity = 0f;

    private float m_currentWaitingTime = 0f;
    /// <summary>
    /// Seconds spent in WaitingTime after the recoil; the value is copied into m_currentWaitingTime
    /// when that status is entered.
    /// </summary>
    private float m_totalWaitingTime = 1.5f;

    private float m_timeInSeconds;
    private bool m_timeEnabled = false;

    private SniperMenuView m_sniperMenuView;

    public SniperState()
    {
    }

    public SniperBoundings SniperBoundings { get { return m_sniperBoundings; } }

    private bool HasBullets { get { return m_bulletQuantity > 0; } }

    /// <summary>
    /// Only stores settings and looks up the menu view; nothing loads until OnEnter. ChangeStatus
    /// and OnExit use the view without a null check, so this call has to come first.
    /// </summary>
    public void InitializeSniperState(Vector2Int sniperPosition, bool timeEnabled, float timeInSeconds, int enemiesQuantity, int bulletQuantity, LocationData location)
    {
        m_timeEnabled = timeEnabled;
        m_timeInSeconds = timeInSeconds;
        m_enemiesQuantity = enemiesQuantity;
        m_bulletQuantity = bulletQuantity;
        m_sniperPosition = sniperPosition;
        m_location = location;

        m_sniperMenuView = MonoSingleton<UIManager>.Instance.GetView<SniperMenuView>(ViewType.SniperMenu);
    }

    public override GameStateManager.EGameState CurrentStateType()
    {
        return GameStateManager.EGameState.SniperState;
    }

    /// <summary>
    /// Returning from another state only re-enables sniper input. The level, agent, audio and menu
    /// from the first entry are kept as they are.
    /// </summary>
    public override void OnEnter(bool isReturningFromState)
    {
        if (isReturningFromState)
        {
            MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Sniper, true);
        }
        else
        {
            // The level must load first, because both the audio choice and the agent's starting
            // tile read the current tile map.
            MonoSingleton<LevelManager>.Instance.LoadLevel(m_location);
            PlayLevelSoundEvents();

            InstantiateSniperAgent();

            InitializeSniperBoundings();

            MonoSingleton<UIManager>.Instance.ShowSniperMenu(m_bulletQuantity, m_enemiesQuantity, m_timeEnabled);
            MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Sniper, true);
        }
    }

    /// <summary>
    /// An empty music or ambience name stops whatever is still playing, so sound from a previous
    /// level does not carry over.
    /// </summary>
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

    private void InitializeSniperBoundings()
    {
        m_sniperBoundings = MonoSingleton<LevelManager>.Instance.SniperBoundings;
    }

    public override void OnExit()
    {
        MonoSingleton<InputManager>.Instance.SetInputEnabled(EInputType.Sniper, false);
        DestroySniperAgent();
        m_sniperMenuView.ClearBullets();
        MonoSingleton<UIManager>.Instance.HideView(ViewType.SniperMenu);
    }

    private void InstantiateSniperAgent()
    {
        m_sniperAgent = GameObject.Instantiate(MonoSingleton<LevelManager>.Instance.SniperControllerPrefab);

        // The camera drops all previous targets and follows only the agent's CameraPivot, so
        // moving that pivot is what sways the view.
        MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
        MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(m_sniperAgent.CameraPivot.transform);

        m_sniperStartingTile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(m_sniperPosition);
        m_sniperAgent.TeleportAgent(m_sniperStartingTile);

        m_currentBreathSpeed = m_sniperAgent.BreathMaxSpeed;
    }

    private void DestroySniperAgent()
    {
        MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
        if (m_sniperAgent)
        {
            GameObject.Destroy(m_sniperAgent.gameObject);
        }
    }

    public override void OnUpdate()
    {
        // Nothing runs before InstantiateSniperAgent has created an agent, or after OnExit has
        // destroyed it.
        if (m_sniperAgent == null)
        {
            return;
        }

        if (m_timeEnabled)
        {
            // The countdown only runs while time is positive, so the callback fires only once. For
            // example, with 0.01 s left and a 0.02 s frame, the time becomes -0.01, the callback
            // runs, and later frames skip this block.
            if (m_timeInSeconds > 0)
            {
                m_timeInSeconds -= MonoSingleton<TimeManager>.Instance.DeltaTime;
                if (m_sniperMenuView)
                {
                    m_sniperMenuView.RefreshRemainingTime(m_timeInSeconds);
                }

                if(m_timeInSeconds <= 0)
                {
                    OnSniperOutOfTime.SafeInvoke();
                }
            }
        }

        CalculateBreathMovement();
        
        m_sniperAgent.TryMoveToDirection(MonoSingleton<InputManager>.Instance.SniperController.HorizontalAxis(), MonoSingleton<InputManager>.Instance.SniperController.VerticalAxis(), m_sniperStatus);
        switch (m_sniperStatus)
        {
            case ESniperStatus.Idle:

                // Lerp with t = deltaTime closes that fraction of the gap each frame, about 1.7%
                // at 60 fps, so the amplitude recovers over several seconds.
                m_currentBreathSpeed = Vector2.Lerp(m_currentBreathSpeed, m_sniperAgent.BreathMaxSpeed, 1 * Time.deltaTime);

                // In Idle, a shot needs at least one bullet. The status chain it starts ends in
                // Reloading within this same call.
                if (MonoSingleton<InputManager>.Instance.SniperController.GetButtonDown(EButtonCode.A_Button) && HasBullets)
                {
                    ChangeStatus(ESniperStatus.Shooting);
                }
                break;

            case ESniperStatus.Breathing:

                m_currentBreathSpeed = Vector2.Lerp(m_currentBreathSpeed, Vector2.zero, 1 * Time.deltaTime);

                if (MonoSingleton<InputManager>.Instance.SniperController.GetButtonDown(EButtonCode.B_Button))
                {
                    ChangeStatus(ESniperStatus.Idle);
                }

                // This is checked after B, so if both buttons are pressed on the same frame, the
                // shot wins.
                if (MonoSingleton<InputManager>.Instance.SniperController.GetButtonDown(EButtonCode.A_Button))
                {
                    ChangeStatus(ESniperStatus.Shooting);
                }
                break;

            case ESniperStatus.Reloading:

                // Simple ballistic recoil that starts at 120 units/s and slows by 480 units/s².
                // The offset peaks at about 15 after 0.25 s and returns to zero near 0.5 s.
                // Because the velocity is set before Reloading begins, the first frame already
                // makes the offset positive.
                m_currentImpulseOffset += m_currentImpulseVelocity * Time.deltaTime;
                m_currentImpulseVelocity -= (m_reloadingImpulseMaxVelocity * 4) * Time.deltaTime;

                // Landing clamps both values to zero so the next shot starts from rest. It then
                // reports the bullet count and starts the wait.
                if (m_currentImpulseOffset <= 0)
                {
                    m_currentImpulseOffset = 0;
                    m_currentImpulseVelocity = 0;

                    if(OnBulletQuantityChangedCallBack != null)
                        OnBulletQuantityChangedCallBack.Invoke(m_bulletQuantity);

                    ChangeStatus(ESniperStatus.WaitingTime);
                }
                break;

            case ESniperStatus.WaitingTime:

                m_currentWaitingTime -= MonoSingleton<TimeManager>.Instance.DeltaTime;
                if (m_currentWaitingTime <= 0)
                {
                    ChangeStatus(ESniperStatus.Idle);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Setting the same status again does nothing, so entry actions never repeat. The field is
    /// assigned before the entry action runs. For Shooting, ProcessSniperShot calls
    /// ChangeStatus(Reloading) inside it, so the reload sound is requested before the shot sound,
    /// and OnUpdate never sees Shooting.
    /// </summary>
    private void ChangeStatus(ESniperStatus status)
    {
        if (m_sniperStatus == status)
        {
            return;
        }
        
        m_sniperStatus = status;

        switch (status)
        {
            case ESniperStatus.Idle:

                m_sniperMenuView.SetBreathActive(false);
                break;
            case ESniperStatus.Breathing:

                m_sniperMenuView.SetBreathActive(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Player_Lock_On_Ext");
                break;
            case ESniperStatus.Shooting:
                ProcessSniperShot();
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Player_SniperShot_Ext");
                break;
            case ESniperStatus.Reloading:
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Player_Reload_Ext");
                break;
            case ESniperStatus.WaitingTime:
                m_currentWaitingTime = m_totalWaitingTime;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The target sways with sin(1.5t) times the x amplitude and sin(2t) times the y amplitude plus
    /// the recoil offset. Each frame the pivot moves 3·deltaTime of the way toward it, about 5% at
    /// 60 fps, which smooths out sudden recoil.
    /// </summary>
    private void CalculateBreathMovement()
    {
        var x = Mathf.Sin(Time.time * 1.5f) * m_currentBreathSpeed.x;
        var y = Mathf.Sin(Time.time * 2) * m_currentBreathSpeed.y + m_currentImpulseOffset;

        if(m_sniperAgent)
        {
            m_sniperAgent.CameraPivot.transform.localPosition = Vector3.Lerp(m_sniperAgent.CameraPivot.transform.localPosition, new Vector3(x, y, 0), Time.deltaTime * 3.0f);
        }
    }

    /// <summary>
    /// Maps the sine onto 0 to 100: a sine of -1 gives 0, 0 gives 50 and 1 gives 100.
    /// </summary>
    private void CalculateBreathFocusBar()
    {
        m_currentFocus = 50 + Mathf.Sin(Time.time * m_breathDifficulty) * 50;
        if(m_sniperMenuView)
        {
            m_sniperMenuView.SetBreathFocusValue(m_currentFocus);
        }
    }

    /// <summary>
    /// The bullet is spent and recoil started before the hit test, so a miss costs the same as a
    /// hit. Only a collider with a SniperAgentBodyPart counts as aimed, and its entity counts as a
    /// kill only if it is an Actor that TryToShootResident accepts.
    /// </summary>
    private void ProcessSniperShot()
    {
        UseBullet();

        
        MonoSingleton<AudioManager>.Instance.Play2dSound("SE_Battle_SnipeShot01", 1f);

        
        m_currentImpulseVelocity = m_reloadingImpulseMaxVelocity;

        SniperAgentBodyPart bodyPart;
        if (SniperAgentBodyPartAimed(out bodyPart))
        {
            Actor actor = bodyPart.GridBehaviour.RuntimeEntity as Actor;
            if (actor != null && TryToShootResident(actor))
            {
                ActorKilled(actor);
            }
        }
        else
        {
            // On a miss, every living actor that has an AI and is closer to the sniper than
            // EnemyHearingRange runs and hides.
            foreach(Any any in MonoSingleton<EntityManager>.Instance.GetAnyInstances())
            {
                Actor actor = any as Actor;
                if(actor != null && !actor.PersistentStats.IsDead && actor.GridBehaviourInstance.EntityAI && Vector2.Distance(actor.GridBehaviourInstance.Agent.Position, m_sniperAgent.Position) < m_sniperAgent.EnemyHearingRange)
                {
                    actor.GridBehaviourInstance.EntityAI.RunAndHide();
                }
            }
        }

        ChangeStatus(ESniperStatus.Reloading);
    }

    private bool SniperAgentBodyPartAimed(out SniperAgentBodyPart bodyPart)
    {
        bodyPart = null;
        // A zero direction makes this a point test that returns the collider overlapping the
        // pivot's position.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(m_sniperAgent.CameraPivot.position.x, m_sniperAgent.CameraPivot.position.y), Vector2.zero);
        if (hit.collider != null)
        {
            bodyPart = hit.collider.GetComponent<SniperAgentBodyPart>();

            if (bodyPart)
            {
                return true;
            }
        }

        return false;
    }

    private void UseBullet()
    {
        m_bulletQuantity--;
    }

    private void ActorKilled(Actor actor)
    {
        m_enemiesQuantity--;
        if (OnActorKilledCallBack != null)
        {
            OnActorKilledCallBack.Invoke(actor, m_enemiesQuantity);
        }
    }

    /// <summary>
    /// The impact effect and death sound depend on whether the behaviour's object name contains
    /// "Drone". Either effect spawns at the sniper agent's position and is destroyed after 2
    /// seconds.
    /// </summary>
    private bool TryToShootResident(Actor actor)
    {
        if(TargetHit(actor))
        {
            actor.SniperModeActorHit();

            if (actor.GridBehaviourInstance.name.Contains("Drone"))
            {
                GameObject impact = GameObject.Instantiate(m_sniperAgent.DroneImpact, m_sniperAgent.transform.position, Quaternion.identity);
                GameObject.Destroy(impact, 2f);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Drone_SPDeath");
            }
            else
            {
                GameObject impact = GameObject.Instantiate(m_sniperAgent.NpcImpact, m_sniperAgent.transform.position, Quaternion.identity);
                GameObject.Destroy(impact, 2f);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Soldier_SPDeath");
            }
            
            return true;
        }
        else
        {
            // A target that TargetHit rejects has its AI, if it has one, told to run and hide.
            if(actor.GridBehaviourInstance.EntityAI)
            {
                actor.GridBehaviourInstance.EntityAI.RunAndHide();
            }
        }
        return false;
    }

    /// <summary>
    /// Any actor that is not already dead counts as hit; there is no accuracy or chance check.
    /// </summary>
    private bool TargetHit(Actor actor)
    {
        if(!actor.PersistentStats.IsDead)
        {
            return true;
        }
        return false;
    }

    public override void OnPause()
    {
    }

    public enum ESniperStatus
    {
        Idle,
        Breathing,
        Shooting,
        Reloading,
        WaitingTime
    }
}
