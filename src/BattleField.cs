/*
 * Runs a turn-based battle between party allies and AI-controlled enemies. Initialize builds
 * actors from the active party and the field's enemy descriptors, then RunTurn queues living
 * actors by agility and NextAction dequeues them one at a time. Each action plays as a
 * BattleAnimations sequence whose completion callback counts the action and calls NextAction
 * again, so turns advance through callbacks rather than a loop. NextAction ends the battle when a
 * side has no living members, and ends the turn once every queued action is counted. EndTurn
 * starts another turn only while auto-run is on, the battle is unpaused and no result is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BattleField : MonoBehaviour
{
    #region Battle Field Objects

    private BattleFieldData m_data = null;
    public BattleFieldData Data
    {
        get => m_data;
    }

    /// <summary>
    /// Flat copy of the dictionary's actors made at initialization; ForceAddEnemy appends to it,
    /// and ExecuteCloseBattle clears only the dictionary, not this list.
    /// </summary>
    private List<BattleActor> m_battleActors;
    public List<BattleActor> BattleActorsList
    {
        get => m_battleActors;
    }

    public int BattleActorsCount
    {
        get => m_battleActors.Count;
    }

    /// <summary>
    /// Each of these filters builds a new list on every access, so the alive and dead sets follow
    /// current IsDead values; NextAction reads them on every call.
    /// </summary>
    public List<BattleActor> BattleActorsAlive
    {
        get => m_battleActors.FindAll((x) => { return !x.IsDead; });
    }

    public List<BattleActor> BattleActorsDead
    {
        get => m_battleActors.FindAll((x) => { return x.IsDead; });
    }

    /// <summary>
    /// Keys are actor IDs, but repeated enemy IDs get suffixed keys from GetFreeActorKey, so a key
    /// can differ from its actor's own ID.
    /// </summary>
    private Dictionary<string, BattleActor> m_battleActorsDic = null;

    /// <summary>
    /// Enemies are actors whose data marks them as AI controlled; every other actor counts as an
    /// ally.
    /// </summary>
    public List<BattleActor> BattleEnemiesAlive
    {
        get => BattleActorsAlive.FindAll((x) => { return x.Data.IsAIController; });
    }

    public List<BattleActor> BattleAlliesAlive
    {
        get => BattleActorsAlive.FindAll((x) => { return !x.Data.IsAIController; });
    }

    public List<BattleActor> BattleAlliesDead
    {
        get => BattleActorsDead.FindAll((x) => { return !x.Data.IsAIController; });
    }

    #endregion

    #region Battle Actions

    /// <summary>
    /// OnTurnStarted and OnTurnFinished receive the current turn number, which Initialize resets to
    /// 0.
    /// </summary>
    public event Action OnBattleStarted;

    public event Action<int> OnTurnFinished;

    public event Action<int> OnTurnStarted;

    public event Action<bool> OnPauseBattle;

    public event Action<bool> OnBattleFinish;
    

    private int m_currentTurn = 0;
    public int CurrentTurn
    {
        get => m_currentTurn;
    }

    /// <summary>
    /// Counts ally turns started since Initialize; reset there and incremented in RunAllyTurn.
    /// </summary>
    private int m_historicActionCount = 0;

    /// <summary>
    /// Rebuilt at the start of each turn by CreateTurnOrder and drained by NextAction, one actor
    /// per action.
    /// </summary>
    private Queue<BattleActor> m_turnOrderQueue;

    public Queue<BattleActor> TurnOrderQueue
    {
        get => m_turnOrderQueue;
    }

    /// <summary>
    /// Number of actors queued for the current turn; the turn ends once m_currentActionCount
    /// reaches it.
    /// </summary>
    private int m_currentNeededActions = 0;
    public int CurrentNeededActions
    {
        get => m_currentNeededActions;
    }

    /// <summary>
    /// Incremented once per dequeued actor, whether it acted, lost its action to paralysis or was
    /// already dead, and also by IncapacitateBattler.
    /// </summary>
    private int m_currentActionCount = 0;
    public int CurrentActionCount
    {
        get => m_currentActionCount;
    }

    #endregion

    #region Battle UI

    [SerializeField]
    private BattleUI m_ui = null;
    public BattleUI UI
    {
        get => m_ui;
    }

    [SerializeField]
    private BattlePopups m_popups = null;
    public BattlePopups Popups
    {
        get => m_popups;
    }

    #endregion

    #region Battle World

    [SerializeField]
    private BattleFieldWorld m_world = null;
    public BattleFieldWorld World
    {
        get => m_world;
    }

    #endregion

    #region Battle Actors

    public int BattleEnemiesAliveCount
    {
        get => BattleEnemiesAlive.Count;
    }

    public int BattleAlliesAliveCount
    {
        get => BattleAlliesAlive.Count;
    }

    #endregion

    #region Public Battle Options

    private bool m_forceParalyzeEnemies = false;
    public bool ForceParalyzeEnemies
    {
        get => m_forceParalyzeEnemies;
        set => m_forceParalyzeEnemies = value;
    }

    private bool m_battlePaused = false;

    public bool BattlePaused
    {
        get => m_battlePaused;
    }

    private bool m_autoRunTurns = false;

    public bool AutoRunTurns
    {
        get => m_autoRunTurns;
    }

    /// <summary>
    /// Set to true by Initialize; changed afterwards only through SetAutoCheckActionsMenuEnabled.
    /// </summary>
    private bool m_autoCheckActionsMenuEnabled = false;

    public bool AutoCheckActionsMenuEnabled
    {
        get => m_autoCheckActionsMenuEnabled;
    }

    #endregion

    #region Private Helpers

    /// <summary>
    /// The actor currently acting; the completion callbacks in NextAction and its append helpers
    /// read this field when they run, not a copy captured earlier.
    /// </summary>
    private BattleActor m_activeBattleActor;

    public BattleActor ActiveBattleActor
    {
        get => m_activeBattleActor;
    }

    private BattleAnimations m_battleAnimations = null;

    public BattleAnimations BattleAnimations
    {
        get => m_battleAnimations;
    }

    /// <summary>
    /// Stays Undefined while the battle runs; RunTurn and EndTurn stop advancing once it holds
    /// Victory or Defeat.
    /// </summary>
    private EBattleResult m_currentResult = EBattleResult.Undefined;
    public EBattleResult CurrentResult
    {
        get => m_currentResult;
    }

    /// <summary>
    /// When set, ExecuteCloseBattle does not write allies' battle HP and morale back to their party
    /// actors.
    /// </summary>
    private bool m_preventStatModifications = false;

    /// <summary>
    /// When set, a victory closes the battle at once instead of entering the results state.
    /// </summary>
    private bool m_ignoreRewardScreen = false;

    #endregion

    #region Public Methods

    /// <summary>
    /// Resets turn counters and the animation helper for a new battle. Actors are built before
    /// World and UI are initialized, so the actor list and dictionary are already filled when both
    /// receive this field. The result is reset to Undefined last, which lets RunTurn proceed.
    /// </summary>
    public void Initialize(BattleFieldData data, bool preventStatModifications, bool ignoreRewardScreen)
    {
        m_data = data;

        m_currentTurn = 0;
        m_historicActionCount = 0;

        m_preventStatModifications = preventStatModifications;
        m_ignoreRewardScreen = ignoreRewardScreen;

        m_battleAnimations = new BattleAnimations();

        m_autoCheckActionsMenuEnabled = true;

        InitializeBattleActors();

        m_world.gameObject.SetActive(true);
        m_world.Initialize(this);

        m_popups.gameObject.SetActive(true);
        m_popups.SetTargetInfoUIVisible(false);

        m_ui.gameObject.SetActive(true);
        m_ui.Initialize(this);

        m_currentResult = EBattleResult.Undefined;
    }

    /// <summary>
    /// A turn starts here only when autoRunTurns is true; otherwise the caller must call RunTurn.
    /// An empty forceStartId lets CreateTurnOrder pick its default first actor.
    /// </summary>
    public void StartBattle(string forceStartId = "", bool autoRunTurns = false)
    {
        OnBattleStarted.SafeInvoke();

        MonoSingleton<AudioManager>.Instance.PlayMusic(m_data.BattleSoundConfig.AmbienceKey);

        m_autoRunTurns = autoRunTurns;

        if (autoRunTurns)
        {
            RunTurn(forceStartId);
        }
    }

    /// <summary>
    /// The results screen is shown only for a win with rewards enabled. Every other case sets the
    /// result and closes the battle at once.
    /// </summary>
    public void EndBattle(bool won)
    {
        if (won && !m_ignoreRewardScreen)
        {
            m_currentResult = EBattleResult.Victory;

            UI.SetState(BattleUI.EState.SelectingBattleResults, false);
        }
        else
        {
            m_currentResult = won ? EBattleResult.Victory : EBattleResult.Defeat;

            ExecuteCloseBattle(won);
        }
    }

    /// <summary>
    /// Tears down the battle: allies copy HP and morale to their party actors and lose all statuses
    /// and stat buffs, every actor unsubscribes its events, enemies drop their behaviour, then
    /// portraits, camera targets, the three view objects and impact objects are cleared before
    /// OnBattleFinish fires.
    /// </summary>
    public void ExecuteCloseBattle(bool won)
    {
        foreach (var pair in m_battleActorsDic)
        {
            if (pair.Value is BattleActorAlly)
            {
                // The pattern match skips allies with no active party actor, and the write-back is
                // skipped for every ally when stat modifications are prevented.
                if (GameUtils.PartyMembers.GetActivePartyActor(pair.Value.ID) is Actor partyActor && !m_preventStatModifications)
                {
                    // Both values are clamped to at least 1 before being passed; for example,
                    // CurrentHP 0 gives Math.Max(0, 1) = 1.
                    partyActor.PersistentStats.AddToStat("hp", Math.Max(pair.Value.Stats.CurrentHP, 1), true);
                    partyActor.PersistentStats.AddToStat("morale", Math.Max(pair.Value.Stats.CurrentMorale, 1), true);
                }

                pair.Value.StatusEffects.RemoveAllStatus();
                pair.Value.Stats.RemoveAllStatBuffs(true);
            }

            pair.Value.UnsubscribeEvents();

            if (pair.Value is BattleActorEnemy)
            {
                (pair.Value as BattleActorEnemy).RemoveBehaviour();
            }
        }

        m_ui.SetAllActorUIActionsVisible(false);

        foreach (var actorUI in m_ui.InitializedActorsUI)
        {
            actorUI.DestroyPortrait();
        }

        m_world.SetCrosshairEnabled(false);

        MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();

        m_popups.gameObject.SetActive(false);
        m_ui.gameObject.SetActive(false);
        m_world.gameObject.SetActive(false);

        m_world.DestroyImpactsObjects();

        // Only the dictionary is cleared, so GetBattleActor returns null for every id until
        // Initialize runs again.
        m_battleActorsDic.Clear();

        OnBattleFinish.SafeInvoke(won);
    }

    /// <summary>
    /// While paused, RunTurn returns early and EndTurn does not auto-run; unpausing does not start
    /// a turn by itself.
    /// </summary>
    public void SetBattlePaused(bool paused)
    {
        m_battlePaused = paused;

        if (paused)
        {
            m_ui.SetState(BattleUI.EState.BattlePaused, false);
        }
        else
        {
            m_ui.SetState(BattleUI.EState.Inactive, false);
        }

        OnPauseBattle.SafeInvoke(paused);
    }

    #region Getters

    /// <summary>
    /// Looks up by dictionary key, so with duplicate enemy IDs the plain ID finds the first one and
    /// the others need their suffixed keys. Returns null when the key is missing.
    /// </summary>
    public BattleActor GetBattleActor(string id, bool ignoreErrorMessage = false)
    {
        if (m_battleActorsDic.TryGetValue(id, out BattleActor value))
        {
            return value;
        }
        else
        {
            id = string.IsNullOrEmpty(id) ? "Empty" : id;

            return null;
        }
    }

    /// <summary>
    /// Returns null both for a missing id and for an id that belongs to an enemy; GetEnemy mirrors
    /// this for allies.
    /// </summary>
    public BattleActorAlly GetAlly(string id)
    {
        return GetBattleActor(id) as BattleActorAlly;
    }

    public BattleActorEnemy GetEnemy(string id)
    {
        return GetBattleActor(id) as BattleActorEnemy;
    }

    #endregion

    #region Turn Creation

    /// <summary>
    /// Example: living actors A (agility 10), B (30) and C (20) sort to B, C, A; with C forced
    /// first the queue is C, B, A and three actions are needed. List.Sort is unstable, so actors
    /// with equal agility have no guaranteed order.
    /// </summary>
    private void CreateTurnOrder(string forceStartId)
    {
        m_turnOrderQueue = new Queue<BattleActor>();

        List<BattleActor> actorsOrder = new List<BattleActor>(m_battleActors.FindAll((x) => { return !x.IsDead; }));
        actorsOrder.Sort((a, b) => b.Stats.CurrentAgility.CompareTo(a.Stats.CurrentAgility));

        // An empty id falls back to a fixed actor id; if that actor is absent or dead, the first
        // living ally starts instead.
        if (string.IsNullOrEmpty(forceStartId))
        {
            forceStartId = "Rourke";
        }

        BattleActor firstActor = GetBattleActor(forceStartId);

        if (firstActor == null || firstActor.IsDead)
        {
            firstActor = BattleAlliesAlive[0];
        }

        m_turnOrderQueue.Enqueue(firstActor);

        // The first actor is matched by ID so it is queued only once, at the front.
        foreach (BattleActor actor in actorsOrder)
        {
            if (actor.ID != firstActor.ID)
            {
                m_turnOrderQueue.Enqueue(actor);
            }
            else
            {
                // Already Added
            }
        }

        // Needed actions equal the queue length, the forced first actor included.
        m_currentNeededActions = m_turnOrderQueue.Count;
        m_currentActionCount = 0;
    }

    #endregion

    #region Turn Running

    /// <summary>
    /// OnTurnStarted fires even while paused. In that case, or when a listener has ended the
    /// battle, no queue is built and no action runs.
    /// </summary>
    public void RunTurn(string forceStartId = "")
    {
        OnTurnStarted.SafeInvoke(m_currentTurn);

        if (m_battlePaused || m_currentResult != EBattleResult.Undefined) return;

        CreateTurnOrder(forceStartId);

        NextAction();
    }

    /// <summary>
    /// Checks the outcome first, so an empty enemy side counts as a victory even if no ally is
    /// alive either. It then ends the turn once all queued actions are counted, or dequeues the
    /// next actor and starts its action, usually returning before that action completes; the
    /// action's sequence callback calls NextAction again.
    /// </summary>
    public void NextAction()
    {
        if (BattleEnemiesAliveCount <= 0)
        {
            // player has won
            EndBattle(true);
            return;
        }
        else if (BattleAlliesAliveCount <= 0)
        {
            // player has lost
            EndBattle(false);
            return;
        }

        if (m_currentNeededActions <= m_currentActionCount)
        {
            EndTurn();
            return;
        }

        m_activeBattleActor = m_turnOrderQueue.Dequeue();

        // A dead actor still uses up one of the turn's needed actions, and the method moves
        // straight on to the next one.
        if (m_activeBattleActor.IsDead)
        {
            m_currentActionCount += 1;
            NextAction();
            return;
        }

        // Status and buff durations tick before the actor acts; the returned lists hold what
        // expired this turn, for the removal messages.
        if (m_activeBattleActor.StatusEffects.CurrentStatus.Count > 0 || m_activeBattleActor.Stats.BuffsCount > 0)
        {
            List<ECharacterStatusType> statusRemoved = CountStatusTurn(m_activeBattleActor);
            List<string> buffsRemoved = CountStatBuffTurn(m_activeBattleActor);
            
            // Runs after the status animations: an actor that is paralyzed or now dead, for
            // example from bleeding, loses its action; otherwise its turn runs.
            m_battleAnimations.StartSequence(() =>
            {
                if(m_activeBattleActor.StatusEffects.HasStatus(ECharacterStatusType.Paralysis) || m_activeBattleActor.IsDead)
                {
                    m_currentActionCount += 1;
                    NextAction();
                }
                else
                {
                    CallActionTurn(m_activeBattleActor);
                }
            });

            // Enemies get the camera pointed at them and the sequence played at once; allies first
            // wait for the camera to return to its default target, then the same steps are
            // appended and played.
            if (m_activeBattleActor is BattleActorEnemy)
            {
                World.PointCameraToTarget((m_activeBattleActor as BattleActorEnemy).Behaviour.transform, true);

                if (statusRemoved.Count > 0)
                {
                    AppendStatusRemoveSequence(m_activeBattleActor, statusRemoved);
                }

                if (buffsRemoved.Count > 0)
                {
                    AppendBuffRemoveSequence(m_activeBattleActor, buffsRemoved);
                }

                AppendStatusAppliedSequences(m_activeBattleActor);

                m_battleAnimations.PlaySequence();
            }
            else
            {
                World.FollowDefaultCameraTargetDelayed(BattleConstants.Factors.DELAY_TO_CAMERA_TARGET, () =>
                {
                    if (statusRemoved.Count > 0)
                    {
                        AppendStatusRemoveSequence(m_activeBattleActor, statusRemoved);
                    }

                    if (buffsRemoved.Count > 0)
                    {
                        AppendBuffRemoveSequence(m_activeBattleActor, buffsRemoved);
                    }

                    AppendStatusAppliedSequences(m_activeBattleActor);

                    m_battleAnimations.PlaySequence();
                });
            }

        }
        else
        {
            if (m_activeBattleActor is BattleActorEnemy)
            {
                World.PointCameraToTarget((m_activeBattleActor as BattleActorEnemy).Behaviour.transform, true);
                CallActionTurn(m_activeBattleActor);
            }
            else
            {
                World.FollowDefaultCameraTargetDelayed(BattleConstants.Factors.DELAY_TO_CAMERA_TARGET, () =>
                {
                    CallActionTurn(m_activeBattleActor);
                });
            }           
        }
    }

    private void AppendStatusAppliedSequences(BattleActor actor)
    {
        if (actor.StatusEffects.HasStatus(ECharacterStatusType.Bleed))
        {
            AppendBleedingSequence(actor);
        }

        if (!actor.IsDead && m_activeBattleActor.StatusEffects.HasStatus(ECharacterStatusType.Paralysis))
        {
            AppendParalysisSequence(actor);
        }
    }

    private void CallActionTurn(BattleActor actor)
    {
        if (actor is BattleActorEnemy)
        {
            RunEnemyTurn(actor as BattleActorEnemy);
        }
        else if (actor is BattleActorAlly)
        {
            RunAllyTurn(actor as BattleActorAlly);
        }
    }

    /// <summary>
    /// Appends the paralysis message: a short pause, then the description and failure sound, then
    /// after a 1.6 second interval the description is hidden and a final pause follows.
    /// </summary>
    private void AppendParalysisSequence(BattleActor actor)
    {
        m_battleAnimations.AppendInterval(0.3f);

        m_battleAnimations.AppendInterval(0.5f, true);
        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            UI.DescriptionUI.SetVisible(true);
            UI.DescriptionUI.ShowActorParalysisDescription(actor.Data.Name);

            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Failed_Shot");
        });
        m_battleAnimations.AppendInterval(1.6f, true);
        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            UI.DescriptionUI.SetVisible(false);
        });

        m_battleAnimations.AppendInterval(0.35f);
    }

    /// <summary>
    /// Damage is applied when the sequence is built, not when it plays; the stat bar animates later
    /// from the captured before and after values. Example: max HP 500 gives RoundToInt(50) = 50
    /// damage; max HP 1200 gives 120, capped at 80.
    /// </summary>
    private void AppendBleedingSequence(BattleActor actor)
    {
        int statPreviousValue = actor.Stats.CurrentHP;
        int bleedDamage = actor.Stats.GetMaxStatAtLevel("hp", actor.CurrentLevel);
        bleedDamage = Mathf.Min(80, Mathf.RoundToInt(bleedDamage * 0.1f));

        actor.Stats.AddToStat("hp", Mathf.RoundToInt(bleedDamage * -1), false);
        int statNewValue = actor.Stats.CurrentHP;

        m_battleAnimations.AppendInterval(0.3f);

        m_battleAnimations.AppendInterval(0.5f, true);
        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            UI.DescriptionUI.SetVisible(true);
            UI.DescriptionUI.ShowActorBleedingDescription(actor.Data.Name);
        });
        m_battleAnimations.AppendInterval(1.6f, true);
        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            UI.DescriptionUI.SetVisible(false);
        });

        m_battleAnimations.AppendInterval(0.35f);

        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            actor.SetStatUI(ActorStatsUI.EStatBarTarget.Top, statPreviousValue, statNewValue);
        });

        m_battleAnimations.AppendInterval(0.35f, true);

        // Checked after the HP change, so a fatal bleed appends the death sequence to the same
        // status sequence.
        if (actor.IsDead)
        {
            AppendDeadSequence(actor);
        }
    }

    /// <summary>
    /// The death sound and PerformActorDeath run only once the Dead animation finishes; the death
    /// message is then shown and hidden around one-second intervals.
    /// </summary>
    private void AppendDeadSequence(BattleActor actor)
    {
        var deadAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, actor, "Dead");
        deadAnimation.SetOnFinishCallback(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(actor.Data.DeathSFX);
            actor.PerformActorDeath();
        });

        m_battleAnimations.AppendAnimationDefaultProps(deadAnimation);

        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            UI.DescriptionUI.SetVisible(true);
            UI.DescriptionUI.ShowActorDiedDescription(actor.Data.Name);
        });

        m_battleAnimations.AppendInterval(1);
        m_battleAnimations.AppendInterval(1, true);

        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            UI.DescriptionUI.SetVisible(false);
        });

        m_battleAnimations.AppendInterval(1, true);
    }

    /// <summary>
    /// Opens a sequence whose completion counts this action and continues the turn. Living allies
    /// are reset to Idle first, and the enemy's AI logic runs with the sequence already open,
    /// between the 0.8 and 0.4 second intervals, before the whole sequence plays.
    /// </summary>
    private void RunEnemyTurn(BattleActorEnemy enemy)
    {
        m_battleAnimations.StartSequence(() =>
        {
            m_currentActionCount += 1;
            NextAction();
        });

        m_battleAnimations.AppendAnonymousCallback(() =>
        {
            foreach (BattleActorAlly ally in BattleAlliesAlive)
            {
                ally.ActorUI.PlayAnimation(EBattleAnimationTarget.Actor, "Idle");
            }
        });

        m_battleAnimations.AppendInterval(0.8f);

        enemy.Data.AI.ExecuteLogic(m_currentTurn, enemy, this);

        m_battleAnimations.AppendInterval(0.4f);

        m_battleAnimations.PlaySequence();
    }

    /// <summary>
    /// Opens the sequence without playing it, so the completion callback, which returns the UI to
    /// Inactive, counts the action and advances, fires only when that sequence finishes; meanwhile
    /// the turn waits in the SelectingAction state.
    /// </summary>
    private void RunAllyTurn(BattleActorAlly ally)
    {
        m_battleAnimations.StartSequence(() =>
        {
            m_ui.SetState(BattleUI.EState.Inactive, false);

            m_currentActionCount += 1;

            // When the next queued actor is an enemy, NextAction points the camera at it, so no
            // default-camera delay is needed; otherwise the camera returns to its default target
            // before advancing.
            if (m_turnOrderQueue.Count > 0 && m_turnOrderQueue.Peek() is BattleActorEnemy)
            {
                NextAction();
            }
            else
            {
                World.FollowDefaultCameraTargetDelayed(BattleConstants.Factors.DELAY_TO_CAMERA_TARGET, () =>
                {
                    NextAction();
                });
            }
        });

        m_ui.SetTurnStarting();

        // Morale at or above 100 gives infinite Euphory and at or below 0 infinite Demoralized;
        // anything between removes both. Example: morale 100 adds Euphory, 50 removes both, 0 adds
        // Demoralized.
        if (ally.Stats.CurrentMorale >= 100)
        {
            ally.StatusEffects.AddStatus(ECharacterStatusType.Euphory, StatusEffects.kStatusInfiniteValue);
        }
        else if (ally.Stats.CurrentMorale <= 0)
        {
            ally.StatusEffects.AddStatus(ECharacterStatusType.Demoralized, StatusEffects.kStatusInfiniteValue);
        }
        else
        {
            ally.StatusEffects.RemoveStatus(ECharacterStatusType.Demoralized);
            ally.StatusEffects.RemoveStatus(ECharacterStatusType.Euphory);
        }

        m_ui.SetState(BattleUI.EState.SelectingAction, false);

        m_historicActionCount++;
    }

    /// <summary>
    /// OnTurnFinished receives the turn number that just ended; the counter is incremented after it
    /// fires. No next turn runs once a listener has ended the battle.
    /// </summary>
    public void EndTurn()
    {
        OnTurnFinished.SafeInvoke(m_currentTurn);

        m_currentTurn += 1;

        if (m_autoRunTurns && !m_battlePaused && m_currentResult == EBattleResult.Undefined)
        {
            RunTurn(string.Empty);
        }
    }

    /// <summary>
    /// Both helpers advance durations by one turn and return what expired, which NextAction turns
    /// into removal messages.
    /// </summary>
    private List<ECharacterStatusType> CountStatusTurn(BattleActor actor)
    {
        return actor.StatusEffects.CountStatusTurn();
    }

    private List<string> CountStatBuffTurn(BattleActor actor)
    {
        return actor.Stats.CountStatBuffTurn();
    }

    /// <summary>
    /// Each removed status becomes one skippable step showing its name; for allies the status icons
    /// are refreshed when the message hides.
    /// </summary>
    private void AppendStatusRemoveSequence(BattleActor actor, List<ECharacterStatusType> removedStatus)
    {
        foreach(var status in removedStatus)
        {
            m_battleAnimations.AppendAnonymousCallbackSkippableFlow(
                () =>
                {
                    UI.DescriptionUI.SetVisible(true);
                    UI.DescriptionUI.ShowActorRemoveStatusEffectDescription(actor.Data.Name, status.ToString());
                }, 
                () =>
                {
                    UI.DescriptionUI.SetVisible(false);

                    if(actor is BattleActorAlly)
                    {
                        UI.ManageActorStatusIcons(actor as BattleActorAlly);
                    }
                }, BattleDescriptionUI.MESSAGE_DURATION, 0.4f);
        }
    }

    private void AppendBuffRemoveSequence(BattleActor actor, List<string> statBuffsRemoved)
    {
        foreach (var statBuff in statBuffsRemoved)
        {
            m_battleAnimations.AppendAnonymousCallbackSkippableFlow(
                () =>
                {
                    UI.DescriptionUI.SetVisible(true);
                    UI.DescriptionUI.ShowActorBuffRemovalDescription(actor.Data.Name, statBuff);
                },
                () =>
                {
                    UI.DescriptionUI.SetVisible(false);
                }, BattleDescriptionUI.MESSAGE_DURATION, 0.4f);
        }
    }

    #endregion

    #endregion

    #region Private Methods

    #region Battle Initializers

    /// <summary>
    /// Allies are added before enemies, then the list is filled in the dictionary's enumeration
    /// order.
    /// </summary>
    private void InitializeBattleActors()
    {
        m_battleActors = new List<BattleActor>();
        m_battleActorsDic = new Dictionary<string, BattleActor>();

        InitializePartyMembers();
        InitializeEnemies();

        // Fill battle actors list
        foreach (var pair in m_battleActorsDic)
        {
            m_battleActors.Add(pair.Value);
        }
    }

    /// <summary>
    /// idx counts only included allies, so their UI slots stay contiguous. Example: with four party
    /// members and the second excluded, slots 0, 1 and 2 are used and HideInactiveActorSlots
    /// receives 3.
    /// </summary>
    private void InitializePartyMembers()
    {
        int idx = 0;
        var allies = GameUtils.PartyMembers.GetActivePartyActors();
        for (int i = 0; i < allies.Count; i++)
        {
            if (allies[i].NotIncludeInBattle) continue;

            ActorUI initializedActorUI = m_ui.InitializeAllyUI(allies[i], idx);
            BattleActorAlly actor = new BattleActorAlly(allies[i], initializedActorUI);
            // Dictionary.Add throws ArgumentException if two allies share an ID; only enemies get
            // suffixed keys.
            m_battleActorsDic.Add(actor.ID, actor);

            initializedActorUI.SetGlowVisible(false);
            initializedActorUI.SetSelectionArrowVisible(false);

            if (actor.Data.DisableAttackInBattle)
            {
                initializedActorUI.ActionsContainer.SetActionEnabled("attack", false);
            }

            // One specific ally shows a different label on its attack action.
            if (allies[i].ConcreteData.ID.Equals("Ivan"))
            {
                initializedActorUI.ActionsContainer.SetActionText("attack", "BOOST");
            }

            ++idx;
        }
        m_ui.HideInactiveActorSlots(idx);
    }

    private void InitializeEnemies()
    {
        // Create enemies
        foreach (BattleFieldEnemyDescriptor enemyData in m_data.EnemyDescriptors)
        {
            BattleActorEnemy enemyActor = m_world.CreateEnemyActor(enemyData);
            m_battleActorsDic.Add(GetFreeActorKey(enemyActor.ID), enemyActor);
        }
    }

    /// <summary>
    /// Returns the first unused key: the id itself, then id_2, id_3 and so on. Example: with "Wolf"
    /// and "Wolf_2" taken, "Wolf" yields "Wolf_3".
    /// </summary>
    private string GetFreeActorKey(string actorId)
    {
        int suffixIndex = 1;
        string id = actorId;
        while (m_battleActorsDic.ContainsKey(id))
        {
            suffixIndex++;
            id = actorId + "_" + suffixIndex;
        }
        return id;
    }

    #endregion

    #region Public Utilities

    public void SetTurnsAutorun(bool autoRunEnabled)
    {
        m_autoRunTurns = autoRunEnabled;
    }

    /// <summary>
    /// This method is used to force add a new enemy. Useful for cutscenes since the actors directly load a specific battle field
    /// The ID of the BattleFieldEnemyDescriptor must be unique.
    /// </summary>
    /// <param name="enemyDescriptor"></param>
    public void ForceAddEnemy(BattleFieldEnemyDescriptor enemyDescriptor)
    {
        // The check uses the plain descriptor ID, so an enemy whose ID is already a key is not
        // added. After adding, the dictionary is rebuilt from the list.
        if (GetBattleActor(enemyDescriptor.ActorData.ID, true) == null)
        {
            BattleActorEnemy enemyActor = m_world.CreateEnemyActor(enemyDescriptor);
            m_battleActors.Add(enemyActor);
            m_battleActorsDic.Clear();

            // Repeated IDs get the same ID_2, ID_3 keys that InitializeEnemies gave them.
            foreach (BattleActor battleActor in m_battleActors)
                m_battleActorsDic.Add(GetFreeActorKey(battleActor.ID), battleActor);
        }
    }

    public void SetBattleFieldBackground(Sprite background)
    {
        m_world.SetBattleFieldBackground(background);
    }

    public void SetBattleFieldBackground(GameObject background)
    {
        m_world.SetBattleFieldBackground(background);
    }

    public void SetAutoCheckActionsMenuEnabled(bool enabled)
    {
        m_autoCheckActionsMenuEnabled = enabled;
    }

    /// <summary>
    /// Plays the Dead animation, calls AddToStat on HP with an amount of 0, then counts one action
    /// and advances, as a finished action would.
    /// </summary>
    public void IncapacitateBattler(BattleActor actor)
    {
        actor.PlayAnimation(EBattleAnimationTarget.Actor, "Dead");
        actor.Stats.AddToStat("hp", 0, true);
        m_currentActionCount++;
        NextAction();
    }
    #endregion

    #endregion

    #region Internal Declarations

    public enum EBattleResult
    {
        Undefined = 0,
        Victory = 1,
        Defeat = 2,
    }

    #endregion
}
