/*
 * Runs the player's side of a turn-based battle screen as a state machine over EState. Update
 * polls battle input each frame and hands it to the Listen method of the current state. SetState
 * records the current state as m_previousState, runs that state's Close step, then runs the
 * Execute step of the new state. A turn usually goes from SelectingAction, through SelectingSkill
 * or SelectingItem, to a targeting state picked by GetStateFromAbilityTargets, and ends in
 * ExecutingAction once a cast is made. m_currentAbility and m_currentCastItem carry the chosen
 * ability and its source item across these states, and ally targeting moves m_targetActorUIIndex
 * over the initialized ActorUI slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleUI : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize. Every state handler reaches the active actor, world, popups and
    /// animations through it, so Initialize must run before any state other than Inactive is used.
    /// </summary>
    private BattleField m_battleField;
    /// <summary>
    /// Holds SelectingAction, the enum's zero value, until Initialize sets it to Inactive. Update
    /// dispatches on it every frame.
    /// </summary>
    private BattleUI.EState m_currentState;
    /// <summary>
    /// The state that was current before the last SetState call. Cancel in part, ally, all-target,
    /// and empty item or skill selection returns here. Only one level is kept, so each SetState
    /// overwrites the way back. For example, SelectingSkill to SelectingAllyTarget, then cancel,
    /// reopens the skill list.
    /// </summary>
    private BattleUI.EState m_previousState;
    [SerializeField]
    private MultiTargetInfoUI m_multiTargetInfoUI;
    [SerializeField]
    private BattleSelectionContainerUI m_skillsContainer;
    [SerializeField]
    private BattleSelectionContainerUI m_inventoryContainer;
    [SerializeField]
    private BattleTopPanelInfo m_topPanelInfo;
    [SerializeField]
    private BattleResults m_battleResults;
    /// <summary>
    /// The ability being targeted. It comes from the weapon for an attack, from ItemAbility for an
    /// item, or from the ally's unlocked skills. Every Cast call and the ally target filters read
    /// it.
    /// </summary>
    private AbilityEffectData m_currentAbility;
    /// <summary>
    /// The item that supplies m_currentAbility, or null for attacks and skills.
    /// ExecuteSelectingAction clears it each time the action menu opens, and TryConsumeCastItem
    /// reads it after a cast.
    /// </summary>
    private ItemData m_currentCastItem;
    [SerializeField]
    private BattleDescriptionUI m_descriptionUI;
    [SerializeField]
    private GameObject m_alliesContainer;
    [SerializeField]
    private List<ActorUI> m_actorUIItems;
    [SerializeField]
    private List<CharacterStatusDescriptor> m_statusIconsReferences;
    /// <summary>
    /// Built by Initialize. Dictionary.Add throws if two references share the same StatusType.
    /// </summary>
    private Dictionary<ECharacterStatusType, Sprite> m_statusIcons;
    /// <summary>
    /// Indexes into InitializedActorsUI, not m_actorUIItems. The two lists differ when some slots
    /// are not initialized, so the same number can mean different slots in each.
    /// </summary>
    private int m_targetActorUIIndex;
    /// <summary>
    /// Set by SetTurnStarting and cleared on the next ExecuteSelectingAction. Slot usability is
    /// therefore recomputed only on the first opening of the action menu in a turn, and not when
    /// the player cancels back into it.
    /// </summary>
    private bool m_isTurnStarting;

    public List<ActorUI> InitializedActorsUI
    {
        get
        {
            // Each read builds a new list with FindAll, in m_actorUIItems order. Indices taken
            // from one read match another only while the set of initialized slots stays the same.
            return this.m_actorUIItems.FindAll(x => x.Initialized.Equals(true));
        }
    }

    public BattleSelectionContainerUI SkillsContainerUI
    {
        get
        {
            return this.m_skillsContainer;
        }
    }

    public BattleSelectionContainerUI InventoryContainerUI
    {
        get
        {
            return this.m_inventoryContainer;
        }
    }

    public BattleTopPanelInfo TopPanelInfo
    {
        get
        {
            return this.m_topPanelInfo;
        }
    }

    public BattleDescriptionUI DescriptionUI
    {
        get
        {
            return this.m_descriptionUI;
        }
    }

    /// <summary>
    /// Shows the allies panel and hides the skill, item and top info panels and every slot's
    /// actions menu. It then pre-selects the first living ally and leaves the UI Inactive until a
    /// caller sets a state.
    /// </summary>
    public void Initialize(BattleField field)
    {
        this.m_battleField = field;
        this.m_alliesContainer.gameObject.SetActive(true);
        this.m_skillsContainer.gameObject.SetActive(false);
        this.m_inventoryContainer.gameObject.SetActive(false);
        this.m_topPanelInfo.gameObject.SetActive(false);

        // Rebuilt on every call, so a second Initialize does not clash with keys added by an
        // earlier one.
        this.m_statusIcons = new Dictionary<ECharacterStatusType, Sprite>();

        foreach (CharacterStatusDescriptor item in m_statusIconsReferences)
        {
            this.m_statusIcons.Add(item.StatusType, item.Icon);
        }

        foreach (ActorUI ui in m_actorUIItems)
        {
            ui.SetActionsContainerVisible(false);
        }

        // Depends on m_battleField being assigned above, because it looks allies up by ID. Passing
        // true picks the first living ally, and falls back to index 0 if no ally matches.
        this.SelectFirstAvailableActorUI(true);
        this.m_currentState = EState.Inactive;
    }

    private void Update()
    {
        // Only the current state's handler runs each frame. Inactive and Invalid have no case, and
        // the BattlePaused case is empty, so input is ignored while paused.
        switch (this.m_currentState)
        {
            case EState.SelectingAction:
                this.ListenSelectingAction();
                break;
            case EState.SelectingEnemyTarget:
                this.ListenSelectingEnemyTarget();
                break;
            case EState.SelectingEnemyPart:
                this.ListenSelectingEnemyPart();
                break;
            case EState.SelectingAllyTarget:
                this.ListenSelectingAllyTarget();
                break;
            case EState.SelectingAllEnemies:
                this.ListenSelectingAllEnemies();
                break;
            case EState.SelectingAllAllies:
                this.ListenSelectingAllAllies();
                break;
            case EState.SelectingItem:
                this.ListenSelectingItem();
                break;
            case EState.SelectingSkill:
                this.ListenSelectingSkill();
                break;
            case EState.ExecutingAction:
                // In ExecutingAction, submit only asks the animation queue to skip its current
                // step. This class does not leave the state here.
                if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
                {
                    this.m_battleField.BattleAnimations.TrySkipCurrentStep();
                }
                break;
            case EState.SelectingBattleResults:
                this.ListenSelectingBattleResults();
                break;
            case EState.BattlePaused:
                break;
        }
    }

    /// <summary>
    /// The old state is recorded and closed before the new one is executed, so outgoing panels are
    /// hidden before incoming ones are shown. Handlers that cancel read m_previousState as the
    /// state just left. Only SelectingEnemyTarget uses notifyBackTransition, to keep the enemy
    /// already chosen.
    /// </summary>
    public void SetState(BattleUI.EState newState, bool notifyBackTransition = false)
    {
        this.m_previousState = this.m_currentState;
        this.ApplyStateClose(this.m_currentState);
        this.m_currentState = newState;
        this.ApplyStateChange(newState, notifyBackTransition);
    }

    private void ApplyStateChange(BattleUI.EState newState, bool notifyBackTransition = false)
    {
        switch (newState)
        {
            case EState.SelectingAction:
                this.ExecuteSelectingAction();
                break;
            case EState.SelectingEnemyTarget:
                this.ExecuteSelectingEnemyTarget(notifyBackTransition);
                break;
            case EState.SelectingEnemyPart:
                this.ExecuteSelectingEnemyPart();
                break;
            case EState.SelectingAllyTarget:
                this.ExecuteSelectingAllyTarget();
                break;
            case EState.SelectingAllEnemies:
                this.ExecuteSelectingAllEnemies();
                break;
            case EState.SelectingAllAllies:
                this.ExecuteSelectingAllAllies();
                break;
            case EState.SelectingItem:
                this.ExecuteSelectingItem();
                break;
            case EState.SelectingSkill:
                this.ExecuteSelectingSkill();
                break;
            // ExecutingAction and Inactive need no setup. ExecutingAction input is handled in
            // Update, and Inactive takes none.
            case EState.ExecutingAction:
                break;
            case EState.Inactive:
                break;
            case EState.SelectingBattleResults:
                this.ExecuteSelectingBattleResults();
                break;
            case EState.BattlePaused:
                this.ExecuteBattlePaused();
                break;
            // Reached when the chosen ability is null, as with an attack by an ally with no
            // weapon. The active battler is handed to IncapacitateBattler, and the state is reset
            // to Inactive directly so that no Close step runs for Invalid later.
            case EState.Invalid:
                this.m_battleField.IncapacitateBattler(m_battleField.ActiveBattleActor);
                this.m_currentState = EState.Inactive;
                break;
        }
    }

    /// <summary>
    /// Mirrors ApplyStateChange. Invalid has no case, which matches ApplyStateChange never leaving
    /// the UI in that state.
    /// </summary>
    private void ApplyStateClose(BattleUI.EState currentState)
    {
        switch (currentState)
        {
            case EState.SelectingAction:
                this.CloseSelectingAction();
                break;
            case EState.SelectingEnemyTarget:
                this.CloseSelectingEnemyTarget();
                break;
            case EState.SelectingEnemyPart:
                this.CloseSelectingEnemyPart();
                break;
            case EState.SelectingAllyTarget:
                this.CloseSelectingAllyTarget();
                break;
            case EState.SelectingAllEnemies:
                this.CloseSelectingAllEnemies();
                break;
            case EState.SelectingAllAllies:
                this.CloseSelectingAllAllies();
                break;
            case EState.SelectingItem:
                this.CloseSelectingItem();
                break;
            case EState.SelectingSkill:
                this.CloseSelectingSkill();
                break;
            case EState.ExecutingAction:
                break;
            case EState.Inactive:
                break;
            case EState.SelectingBattleResults:
                this.CloseSelectingBattleResults();
                break;
            case EState.BattlePaused:
                this.CloseBattlePaused();
                break;
        }
    }

    /// <summary>
    /// Opens the active ally's action menu, both at the start of a turn and when a target or list
    /// is cancelled back to it.
    /// </summary>
    private void ExecuteSelectingAction()
    {
        BattleActorAlly battleActorAlly = this.m_battleField.ActiveBattleActor as BattleActorAlly;
        // Hides every slot's menu first, so that only the active ally's menu is visible after the
        // steps below.
        foreach (ActorUI actorContainer in m_actorUIItems)
        {
            actorContainer.SetActionsContainerVisible(false);
        }

        // Living allies other than the active one go back to Idle. The active ally gets its own
        // animation from SetActorUIAnimation at the end.
        foreach (BattleActorAlly ally in this.m_battleField.BattleAlliesAlive)
        {
            if (ally != battleActorAlly)
            {
                ally.ActorUI.PlayAnimation(EBattleAnimationTarget.Actor, "Idle");
            }
        }
        // Runs only on the first opening in a turn. A cancel back to this menu keeps the enabled
        // slots and the selection the player left.
        if (this.m_isTurnStarting)
        {
            this.SetActionsSlotUsability(this.m_battleField, battleActorAlly);
        }
        // Clearing the item here stops a later attack or skill from consuming an item that was
        // picked and then backed out of.
        this.m_currentCastItem = null;
        this.m_isTurnStarting = false;
        // Turns off the camera following that ExecuteSelectingEnemyTarget turns on.
        this.m_battleField.World.FollowInvisibleCrosshair(false);
        battleActorAlly.ActorUI.ActionsContainer.SetAllActionsVisible(true);
        battleActorAlly.ActorUI.SetActionsContainerVisible(true);
        this.ManageActorStatusIcons(battleActorAlly);
        this.SetActorUIAnimation(battleActorAlly);
    }

    private void CloseSelectingAction()
    {
        BattleActorAlly battleActorAlly = this.m_battleField.ActiveBattleActor as BattleActorAlly;
        battleActorAlly.ActorUI.SetActionsContainerVisible(false);
        battleActorAlly.ActorUI.ActionsContainer.SetAllActionsVisible(false);
    }

    /// <summary>
    /// Left and right move the menu cursor. Submit dispatches on the selected action's ID string:
    /// "attack", "items" or "skills".
    /// </summary>
    private void ListenSelectingAction()
    {
        BattleActorAlly battleActorAlly = this.m_battleField.ActiveBattleActor as BattleActorAlly;
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_LEFT))
        {
            battleActorAlly.ActorUI.ActionsContainer.MoveIndexLeft();
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_RIGHT))
        {
            battleActorAlly.ActorUI.ActionsContainer.MoveIndexRight();
        }

        BattleActionItem currentSelectedAction = battleActorAlly.ActorUI.ActionsContainer.CurrentSelectedAction;
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            MonoSingleton<AudioManager>.Instance.Play2dSound("SE_Menu_Accept", 1f, false);
            // Submit on a disabled slot still plays the accept sounds above but changes no state.
            if (currentSelectedAction.Enabled)
            {
                if (currentSelectedAction.ID == "attack")
                {
                    // With no weapon the ability passed is null, so GetStateFromAbilityTargets
                    // returns Invalid and the turn goes to IncapacitateBattler.
                    if (battleActorAlly.Weapon == null)
                    {
                        this.SetState(this.GetStateFromAbilityTargets(null));
                    }
                    else
                    {
                        // The weapon's ability becomes the current ability. m_currentCastItem is
                        // already null, so the attack consumes nothing.
                        this.m_currentAbility = battleActorAlly.Weapon.Data.ItemAbility;
                        this.SetState(this.GetStateFromAbilityTargets(this.m_currentAbility));
                    }
                }
                else if (currentSelectedAction.ID == "items")
                {
                    this.SetState(EState.SelectingItem);
                }
                else if (currentSelectedAction.ID == "skills")
                {
                    this.SetState(EState.SelectingSkill);
                }
            }
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            // Cancel here only plays the back sound, and the state is unchanged.
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
        }
    }

    /// <summary>
    /// On a fresh entry, the first available enemy is selected. When notifyBackTransition is true,
    /// as after cancelling part selection, the enemy chosen before is kept. The crosshair is then
    /// moved to that enemy, the target popup shows it, and the camera follows the hidden crosshair.
    /// </summary>
    private void ExecuteSelectingEnemyTarget(bool notifyBackTransition)
    {
        if (!notifyBackTransition)
        {
            this.m_battleField.World.FindFirstAvailableEnemy();
        }
        this.m_battleField.World.MoveCrosshairToSelectedEnemyBehaviour();
        BattleActorEnemy selectedEnemy = this.m_battleField.World.SelectedEnemy;
        this.m_battleField.Popups.SetActorTargetInfo(selectedEnemy);
        this.m_battleField.Popups.SetTargetInfoUIVisible(true);
        this.m_battleField.World.FollowInvisibleCrosshair(true);
    }

    private void CloseSelectingEnemyTarget()
    {
        this.m_battleField.Popups.SetTargetInfoUIVisible(false);
    }

    /// <summary>
    /// Left moves the enemy cursor with true and right with false. Submit either casts on the whole
    /// enemy or moves on to part selection.
    /// </summary>
    private void ListenSelectingEnemyTarget()
    {
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_LEFT))
        {
            this.m_battleField.World.MoveSelectedEnemyCursor(true);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_RIGHT))
        {
            this.m_battleField.World.MoveSelectedEnemyCursor(false);
        }
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            // Whole-actor abilities are cast on the selected enemy at once. Part-targeted
            // abilities go on to SelectingEnemyPart, whose cancel returns here with
            // notifyBackTransition true.
            if (this.m_currentAbility.IsSingleEntireActorTarget)
            {
                BattleActor user = this.m_battleField.ActiveBattleActor;
                BattleActor selectedEnemy = this.m_battleField.World.SelectedEnemy;
                // The order is: cast, consume the item if there is one, play the animation
                // sequence, point the camera at the target, and only then enter ExecutingAction,
                // where submit can skip steps.
                AbilityEffect.Cast(user, selectedEnemy, this.m_battleField, m_currentAbility, m_currentCastItem);
                this.TryConsumeCastItem();
                this.m_battleField.BattleAnimations.PlaySequence();
                this.m_battleField.World.PointCameraToTarget(this.m_battleField.World.SelectedEnemy.Behaviour.transform, true);
                this.SetState(EState.ExecutingAction);
            }
            else
            {
                this.SetState(EState.SelectingEnemyPart);
            }
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
            // Cancel always goes to the action menu rather than m_previousState, so backing out of
            // an item or skill target here skips the item or skill list.
            this.SetState(EState.SelectingAction);
        }
    }

    /// <summary>
    /// With one living enemy, GetStateFromAbilityTargets comes here without passing through
    /// SelectingEnemyTarget, so the lone enemy is selected first. Part selection always starts on
    /// the body. The visible crosshair is placed on that part with its offset and followed.
    /// </summary>
    private void ExecuteSelectingEnemyPart()
    {
        if (this.m_battleField.BattleEnemiesAliveCount == 1)
        {
            this.m_battleField.World.FindFirstAvailableEnemy();
        }
        BattleActorEnemy selectedEnemy = this.m_battleField.World.SelectedEnemy;
        this.m_battleField.World.SelectedEnemy.SetPartTypeIdentifier(EActorPartIdentifier.body);
        this.m_battleField.Popups.SetActorPartTargetInfo(selectedEnemy, selectedEnemy.SelectedPart);
        this.m_battleField.World.MoveCrosshairToPart(this.m_battleField.World.SelectedEnemy.SelectedPartBehaviour, this.m_battleField.World.SelectedEnemy.SelectedPart.CrosshairOffset);
        this.m_battleField.Popups.SetTargetInfoUIVisible(true);
        this.m_battleField.World.FollowCrosshair(true);
        this.m_battleField.World.SetCrosshairEnabled(true);
    }

    /// <summary>
    /// Hides the visible crosshair that ExecuteSelectingEnemyPart enabled, along with the target
    /// popup.
    /// </summary>
    private void CloseSelectingEnemyPart()
    {
        this.m_battleField.World.SetCrosshairEnabled(false);
        this.m_battleField.Popups.SetTargetInfoUIVisible(false);
    }

    private void ListenSelectingEnemyPart()
    {
        // The part is captured before input, so the popup is refreshed only when the cursor really
        // lands on a different part.
        EActorPartIdentifier previousPartIdentifier = this.m_battleField.World.SelectedEnemy.SelectedPartBehaviour.PartIdentifier;
        // Left and up both move the part cursor one way, and right and down move it the other way.
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_LEFT) || MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_UP))
        {
            this.m_battleField.World.MoveSelectedEnemyPartCursor(true);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_RIGHT) || MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_DOWN))
        {
            this.m_battleField.World.MoveSelectedEnemyPartCursor(false);
        }

        EActorPartIdentifier newPartIdentifier = this.m_battleField.World.SelectedEnemy.SelectedPartBehaviour.PartIdentifier;
        if (previousPartIdentifier != newPartIdentifier)
        {
            BattleActorEnemy selectedEnemy = this.m_battleField.World.SelectedEnemy;
            this.m_battleField.Popups.SetActorPartTargetInfo(selectedEnemy, selectedEnemy.SelectedPart);
        }
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            BattleActor user = this.m_battleField.ActiveBattleActor;
            BattleActorEnemy selectedEnemy = this.m_battleField.World.SelectedEnemy;
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            // Uses the Cast overload that also takes the selected part's identifier, then follows
            // the same consume, play, camera and ExecutingAction order as whole-actor casts.
            AbilityEffect.Cast(user, selectedEnemy, selectedEnemy.SelectedPartBehaviour.PartIdentifier, this.m_battleField, m_currentAbility, m_currentCastItem);
            this.TryConsumeCastItem();
            this.m_battleField.BattleAnimations.PlaySequence();
            this.m_battleField.World.PointCameraToTarget(this.m_battleField.World.SelectedEnemy.Behaviour.transform, true);
            this.SetState(EState.ExecutingAction);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
            // Returns with notifyBackTransition true, so SelectingEnemyTarget keeps its enemy. If
            // this state was reached straight from an item or skill list because one enemy was
            // alive, this reopens that list. From an attack, it reopens the action menu.
            this.SetState(this.m_previousState, true);
        }
    }

    /// <summary>
    /// Picks the first slot whose ally fits the ability: a dead ally when TargetDead is set,
    /// otherwise a living one. With no ability, it picks the first living ally. Glow and arrow then
    /// move from slot 0 to that slot.
    /// </summary>
    private void ExecuteSelectingAllyTarget()
    {
        if (this.m_currentAbility != null)
        {
            this.SelectFirstAvailableActorUI(!this.m_currentAbility.TargetDead);
        }
        else
        {
            this.SelectFirstAvailableActorUI(true);
        }
        // Clears slot 0 and lights the chosen slot. For example, with target index 2, slot 0's
        // glow goes off and slot 2's comes on.
        this.AutoUpdateGlow(0);
        this.AutoUpdateArrow(0);
    }

    private void CloseSelectingAllyTarget()
    {
        // Hides arrows and glows on every initialized slot, whichever slot was lit.
        this.SetAllActorsArrowVisible(false);
        this.SetAllActorsGlowVisible(false);
    }

    private void ListenSelectingAllyTarget()
    {
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_LEFT))
        {
            this.MoveActorUISelection(true);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_RIGHT))
        {
            this.MoveActorUISelection(false);
        }
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            BattleActor user = this.m_battleField.ActiveBattleActor;
            // The index refers to InitializedActorsUI, so the actor ID is read from that filtered
            // list, and GetAlly then resolves it to the battle ally.
            string actorID = this.InitializedActorsUI[this.m_targetActorUIIndex].ActorID;
            BattleActorAlly ally = this.m_battleField.GetAlly(actorID);
            AbilityEffect.Cast(user, ally, this.m_battleField, m_currentAbility, m_currentCastItem);
            this.TryConsumeCastItem();
            this.m_battleField.BattleAnimations.PlaySequence();
            this.SetState(EState.ExecutingAction);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
            this.SetState(this.m_previousState);
        }
    }

    /// <summary>
    /// Shows the multi-target panel filled from every living enemy, the same list the submit below
    /// passes to Cast.
    /// </summary>
    private void ExecuteSelectingAllEnemies()
    {
        this.SetMultiTargetUIInfo(this.m_battleField.BattleEnemiesAlive);
        this.SetMultiTargetInfoUIVisible(true);
    }

    private void CloseSelectingAllEnemies()
    {
        this.SetMultiTargetInfoUIVisible(false);
    }

    private void ListenSelectingAllEnemies()
    {
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            // The whole BattleEnemiesAlive list goes to a single Cast call as the target set.
            AbilityEffect.Cast(this.m_battleField.ActiveBattleActor, this.m_battleField.BattleEnemiesAlive, this.m_battleField, m_currentAbility, m_currentCastItem);
            this.TryConsumeCastItem();
            this.m_battleField.BattleAnimations.PlaySequence();
            this.SetState(EState.ExecutingAction);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
            this.SetState(this.m_previousState);
        }
    }

    /// <summary>
    /// Turns on arrows and glows through m_battleField.UI. The cast below receives only
    /// BattleAlliesAlive.
    /// </summary>
    private void ExecuteSelectingAllAllies()
    {
        this.m_battleField.UI.SetAllActorsArrowVisible(true);
        this.m_battleField.UI.SetAllActorsGlowVisible(true);
    }

    private void CloseSelectingAllAllies()
    {
        this.m_battleField.UI.SetAllActorsArrowVisible(false);
        this.m_battleField.UI.SetAllActorsGlowVisible(false);
    }

    private void ListenSelectingAllAllies()
    {
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            AbilityEffect.Cast(this.m_battleField.ActiveBattleActor, this.m_battleField.BattleAlliesAlive, this.m_battleField, m_currentAbility, m_currentCastItem);
            this.TryConsumeCastItem();
            this.m_battleField.BattleAnimations.PlaySequence();
            this.SetState(EState.ExecutingAction);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
            this.SetState(this.m_previousState);
        }
    }

    /// <summary>
    /// With no consumables in the inventory, the container is shown without being opened, and the
    /// info panel stays hidden. ListenSelectingItem decides emptiness from the container's IsEmpty
    /// rather than from this count.
    /// </summary>
    private void ExecuteSelectingItem()
    {
        if (GameUtils.Inventory.GetAllItemsOfType(EItemType.Consumable).Count < 1)
        {
            this.SetInventoryContainerVisible(true);
            this.m_topPanelInfo.gameObject.SetActive(false);
            return;
        }

        // The callback takes an item id, looks that item up in the inventory, and shows it in the
        // top panel.
        this.m_inventoryContainer.OpenAsInventory(delegate (string id)
        {
            Item item = GameUtils.Inventory.GetItem(id);
            this.m_topPanelInfo.ShowItemInfo(item);
        });
        this.m_topPanelInfo.gameObject.SetActive(true);
        this.SetInventoryContainerVisible(true);
    }

    private void CloseSelectingItem()
    {
        this.m_topPanelInfo.gameObject.SetActive(false);
        this.m_inventoryContainer.gameObject.SetActive(false);
    }

    private void ListenSelectingItem()
    {
        // When the list is empty, only cancel is read, and it returns to the state this one was
        // entered from.
        if (this.m_inventoryContainer.IsEmpty)
        {
            if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                this.SetState(m_previousState);
            }
            return;
        }
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            string selectID = m_inventoryContainer.SelectedElementId;
            var item = GameUtils.Inventory.GetItem(selectID);
            // False when either the active battler or the item is null, which leaves those cases
            // to the null check below. Otherwise true when the active battler's ID is in the
            // item's BlacklistedActors.
            var blacklisted = this.m_battleField.ActiveBattleActor != null && item != null ? item.Data.BlacklistedActors.Contains(this.m_battleField.ActiveBattleActor.ID) : false;
            // The item passes only if it exists, is usable in battle, has an amount above zero,
            // and the user is not blacklisted. Failing any of these plays the negative sound and
            // stays in the list.
            if (item != null && item.Data.UsableInBattle && GameUtils.Inventory.GetAmount(item.Data) > 0 && !blacklisted)
            {
                this.m_currentAbility = item.Data.ItemAbility;
                // The item is remembered rather than consumed here, so TryConsumeCastItem takes it
                // only after the cast, and cancelling targeting costs nothing.
                this.m_currentCastItem = item.Data;
                this.SetState(this.GetStateFromAbilityTargets(this.m_currentAbility));
            }
            else
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");
            }
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
            // Cancel with a non-empty list goes straight back to the action menu.
            this.SetState(EState.SelectingAction);
        }
    }

    private void ExecuteSelectingSkill()
    {
        // The skills list is built from the active ally's unlocked abilities. With none unlocked,
        // the container is shown unopened and the info panel stays hidden.
        BattleActorAlly source = this.m_battleField.ActiveBattleActor as BattleActorAlly;
        if (source.AbilitiesUnlocked.Count < 1)
        {
            this.SetSkillContainerVisible(true);
            this.m_topPanelInfo.gameObject.SetActive(false);
            return;
        }
        // The callback resolves an id to the ally's unlocked ability and shows it in the top
        // panel.
        this.m_skillsContainer.OpenAsSkills(source, delegate (string id)
        {
            AbilityEffectData unlockedAbility = source.GetUnlockedAbility(id);
            this.m_topPanelInfo.ShowSkillInfo(unlockedAbility);
        });
        this.SetSkillContainerVisible(true);
        this.m_topPanelInfo.gameObject.SetActive(true);
    }

    private void CloseSelectingSkill()
    {
        this.m_topPanelInfo.gameObject.SetActive(false);
        this.SetSkillContainerVisible(false);
    }

    private void ListenSelectingSkill()
    {
        if (this.m_skillsContainer.IsEmpty)
        {
            if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
                this.SetState(m_previousState);
            }
            return;
        }
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT))
        {
            string selectID = this.m_skillsContainer.SelectedElementId;
            BattleActorAlly source = this.m_battleField.ActiveBattleActor as BattleActorAlly;
            // m_currentAbility is set before the requirement check. A refused skill therefore
            // leaves it set, but the state does not change.
            this.m_currentAbility = source.GetUnlockedAbility(selectID);
            // CheckCastRequirement decides whether the ally may cast this skill now. The click
            // sound plays only when the check passes.
            if (AbilityEffect.CheckCastRequirement(source, m_currentAbility))
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                this.SetState(GetStateFromAbilityTargets(m_currentAbility));
            }
            else
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");
            }
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_CANCEL))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
            this.SetState(EState.SelectingAction);
        }
    }

    /// <summary>
    /// Hides the allies panel and fills the results screen from the battle data's item and morale
    /// rewards before showing it.
    /// </summary>
    private void ExecuteSelectingBattleResults()
    {
        this.m_alliesContainer.gameObject.SetActive(false);
        this.m_battleResults.Initialize(this.m_battleField.Data.ItemReward, this.m_battleField.Data.MoraleReward);
        this.m_battleResults.gameObject.SetActive(true);
    }

    private void CloseSelectingBattleResults()
    {
        this.m_battleResults.gameObject.SetActive(false);
    }

    private void ListenSelectingBattleResults()
    {
        // AddTime runs every frame in this state. Up and down move the results cursor, and submit
        // is accepted only once Available is true.
        this.m_battleResults.AddTime();
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_UP))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");
            this.m_battleResults.Move(true);
        }
        else if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_DOWN))
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");
            this.m_battleResults.Move(false);
        }
        if (MonoSingleton<InputManager>.Instance.BattleController.GetButtonDown(EButtonCode.BATTLE_SUBMIT) && this.m_battleResults.Available)
        {
            // Inactive is set first, which closes the results screen and stops Update from
            // listening here, so a second submit cannot apply the results again.
            this.SetState(EState.Inactive);
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            this.m_battleResults.SelectResults(this.m_battleField);
            // After the results are applied, a sequence is started whose callback closes the
            // battle, passing whether the outcome was Victory. An interval of 0.7 is appended and
            // the sequence is played.
            this.m_battleField.BattleAnimations.StartSequence(delegate ()
            {
                this.m_battleField.ExecuteCloseBattle(this.m_battleField.CurrentResult == BattleField.EBattleResult.Victory);
            });
            this.m_battleField.BattleAnimations.AppendInterval(0.7f, false, 0f);
            this.m_battleField.BattleAnimations.PlaySequence();
        }
    }

    /// <summary>
    /// Hides the allies panel for the pause. CloseBattlePaused shows it again.
    /// </summary>
    private void ExecuteBattlePaused()
    {
        this.m_alliesContainer.gameObject.SetActive(false);
    }

    private void CloseBattlePaused()
    {
        this.m_alliesContainer.gameObject.SetActive(true);
        // On resume, the ally target is reset to the first living ally, because the battle may
        // have changed while paused.
        this.SelectFirstAvailableActorUI(true);
    }

    /// <summary>
    /// Does nothing for attacks and skills, where m_currentCastItem is null. It does not clear the
    /// field; the next ExecuteSelectingAction does that.
    /// </summary>
    private void TryConsumeCastItem()
    {
        if (this.m_currentCastItem == null)
        {
            return;
        }
        GameUtils.Inventory.Consume(this.m_currentCastItem);
    }

    private void SetMultiTargetInfoUIVisible(bool visible)
    {
        this.m_multiTargetInfoUI.gameObject.SetActive(visible);
    }

    private void SetMultiTargetUIInfo(List<BattleActor> actors)
    {
        this.m_multiTargetInfoUI.UpdateDescriptors(actors);
    }

    /// <summary>
    /// Must be called before the turn's first switch to SelectingAction, or ExecuteSelectingAction
    /// keeps the slot states from before.
    /// </summary>
    public void SetTurnStarting()
    {
        this.m_isTurnStarting = true;
    }

    public void SetSkillContainerVisible(bool visible)
    {
        this.m_skillsContainer.gameObject.SetActive(visible);
    }

    public void SetInventoryContainerVisible(bool visible)
    {
        this.m_inventoryContainer.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Shows at most one status icon. The status keys are copied into a list and sorted in
    /// ascending enum order, and the first one the actor still has and that has a sprite wins. If
    /// none qualifies, the icon is cleared with null. For example, with active statuses of enum
    /// values 5 and 2 that both have sprites, the icon for 2 is shown.
    /// </summary>
    public void ManageActorStatusIcons(BattleActorAlly actor)
    {
        bool iconShown = false;
        List<ECharacterStatusType> statuses = new List<ECharacterStatusType>(actor.StatusEffects.CurrentStatus.Keys);
        statuses.Sort((ECharacterStatusType a, ECharacterStatusType b) => (int)a - (int)b);
        foreach (ECharacterStatusType characterStatusType in statuses)
        {
            if (actor.StatusEffects.HasStatus(characterStatusType) && GetStatusIcon(characterStatusType) != null)
            {
                Sprite statusIcon = this.GetStatusIcon(characterStatusType);
                actor.ActorUI.SetStatusIcon(statusIcon);
                iconShown = true;
                break;
            }
        }
        if (!iconShown)
        {
            actor.ActorUI.SetStatusIcon(null);
        }
    }

    public void SetActorUIAnimation(BattleActorAlly actor)
    {
        // Euphory takes priority over Demoralized when both are present. With neither, the normal
        // current-turn animation plays.
        if (actor.StatusEffects.HasStatus(ECharacterStatusType.Euphory))
        {
            actor.PlayAnimation(EBattleAnimationTarget.Actor, "Euphoria");
        }
        else if (actor.StatusEffects.HasStatus(ECharacterStatusType.Demoralized))
        {
            actor.PlayAnimation(EBattleAnimationTarget.Actor, "Demoralized");
        }
        else
        {
            actor.PlayAnimation(EBattleAnimationTarget.Actor, "CurrentTurn");
        }
    }

    /// <summary>
    /// Acts only when the field's AutoCheckActionsMenuEnabled is on. It enables all actions,
    /// disables "attack" again for actors whose data sets DisableAttackInBattle, and moves the
    /// cursor to the first available slot. With the flag off, slot states are left as they were.
    /// </summary>
    public void SetActionsSlotUsability(BattleField field, BattleActorAlly actor)
    {
        if (field.AutoCheckActionsMenuEnabled)
        {
            actor.ActorUI.ActionsContainer.SetAllActionsEnabled(true);
            if (actor.Data.DisableAttackInBattle)
            {
                actor.ActorUI.ActionsContainer.SetActionEnabled("attack", false);
            }
            actor.ActorUI.ActionsContainer.SetFirstAvailableActionSlot();
        }
    }

    /// <summary>
    /// Returns null for a status with no configured sprite, which ManageActorStatusIcons uses to
    /// skip that status.
    /// </summary>
    public Sprite GetStatusIcon(ECharacterStatusType statusType)
    {
        Sprite sprite;
        if (this.m_statusIcons.TryGetValue(statusType, out sprite))
        {
            return sprite;
        }
        return null;
    }

    /// <summary>
    /// Like the two methods below, this touches only initialized slots. Slots never filled by
    /// InitializeAllyUI are left alone.
    /// </summary>
    public void SetAllActorUIActionsVisible(bool visible)
    {
        List<ActorUI> initializedActorsUI = this.InitializedActorsUI;
        foreach (ActorUI actorUI in initializedActorsUI)
        {
            actorUI.ActionsContainer.SetAllActionsVisible(visible);
        }
    }

    public void SetAllActorsGlowVisible(bool glowVisible)
    {
        List<ActorUI> initializedActorsUI = this.InitializedActorsUI;
        foreach (ActorUI actorUI in initializedActorsUI)
        {
            actorUI.SetGlowVisible(glowVisible);
        }
    }

    public void SetAllActorsArrowVisible(bool arrowVisible)
    {
        List<ActorUI> initializedActorsUI = this.InitializedActorsUI;
        foreach (ActorUI actorUI in initializedActorsUI)
        {
            actorUI.SetSelectionArrowVisible(arrowVisible);
        }
    }

    /// <summary>
    /// Prepares slot slotIndex for actor, which must be a valid index into m_actorUIItems. The
    /// object is kept inactive while its actions are reset to unselected, hidden and disabled. It
    /// is then filled with the actor's ID and the HP and morale its growth settings give at the
    /// current level, and reactivated at the end.
    /// </summary>
    public ActorUI InitializeAllyUI(Actor actor, int slotIndex)
    {
        ActorUI actorContainer = this.m_actorUIItems[slotIndex];
        actorContainer.gameObject.SetActive(false);
        actorContainer.ActionsContainer.SetAllActionsSelected(false);
        actorContainer.ActionsContainer.SetAllActionsVisible(false);
        actorContainer.ActionsContainer.SetAllActionsEnabled(false);
        actorContainer.SetAsInactive();
        int currentLevel = actor.CurrentLevel;
        Sprite icon = null;
        actorContainer.Initialize(actor.ID, actor.GetStatGrowthCustomizer("hp").GetStatAtLevel(currentLevel), actor.GetStatGrowthCustomizer("morale").GetStatAtLevel(currentLevel), icon);
        if (actor.ConcreteData.PortraitBattle != null)
        {
            // A new portrait instance is made from the prefab on each call and handed to the slot.
            AnimatedPortrait portrait = Instantiate<AnimatedPortrait>(actor.ConcreteData.PortraitBattle);
            actorContainer.SetPortrait(portrait);
        }
        // Both stat bars start from the actor's persistent current HP and morale, not the level
        // maximums passed to Initialize above.
        actorContainer.SetStatBar(ActorStatsUI.EStatBarTarget.Top, actor.PersistentStats.CurrentHP, actor.PersistentStats.CurrentHP, true);
        actorContainer.SetStatBar(ActorStatsUI.EStatBarTarget.Bottom, actor.PersistentStats.CurrentMorale, actor.PersistentStats.CurrentMorale, true);
        actorContainer.SetIconSibling();
        actorContainer.gameObject.SetActive(true);
        return actorContainer;
    }

    /// <summary>
    /// Moves the glow from previousIndex to m_targetActorUIIndex within InitializedActorsUI.
    /// Because the old slot is cleared first, the glow stays on when both indices are the same.
    /// Both must be valid indices.
    /// </summary>
    public void AutoUpdateGlow(int previousIndex)
    {
        ActorUI actorContainer = this.InitializedActorsUI[previousIndex];
        actorContainer.SetGlowVisible(false);
        actorContainer = this.InitializedActorsUI[m_targetActorUIIndex];
        actorContainer.SetGlowVisible(true);
    }

    /// <summary>
    /// Same pattern as AutoUpdateGlow, applied to the selection arrow.
    /// </summary>
    public void AutoUpdateArrow(int previousIndex)
    {
        ActorUI actorContainer = this.InitializedActorsUI[previousIndex];
        actorContainer.SetSelectionArrowVisible(false);
        actorContainer = this.InitializedActorsUI[m_targetActorUIIndex];
        actorContainer.SetSelectionArrowVisible(true);
    }

    /// <summary>
    /// Scans initialized slots in order for the first ally that is alive when alive is true, or
    /// dead when it is false. Slots with no matching ally are passed over, and index 0 is kept if
    /// nothing fits. For example, with slot 0 dead and slot 1 alive, passing true selects 1.
    /// </summary>
    private void SelectFirstAvailableActorUI(bool alive)
    {
        int index = 0;
        int indexCounter = 0;
        foreach (ActorUI actorContainer in InitializedActorsUI)
        {
            string actorID = actorContainer.ActorID;
            BattleActorAlly ally = this.m_battleField.GetAlly(actorID);
            bool resultAlive = ally != null && !ally.IsDead && alive;
            bool resultDead = ally != null && ally.IsDead && !alive;
            if (resultAlive || resultDead)
            {
                index = indexCounter;
                break;
            }
            indexCounter++;
        }
        this.m_targetActorUIIndex = index;
    }

    /// <summary>
    /// Does nothing, not even the sound, when no ability is set. Otherwise it steps from the
    /// current slot in the chosen direction, wrapping at both ends, until a slot's ally matches the
    /// ability: dead when TargetDead is true, alive otherwise.
    /// </summary>
    public void MoveActorUISelection(bool left)
    {
        if (this.m_currentAbility == null)
        {
            return;
        }
        bool targetDead = this.m_currentAbility.TargetDead;
        int previousIndex = this.m_targetActorUIIndex;
        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");
        if (left)
        {
            int slotCount = this.InitializedActorsUI.Count;
            int step = 0;
            int index = previousIndex;
            // The walk is capped at the slot count. With no match, the index makes a full loop
            // back to where it started, and the selection does not change. For example, with 4
            // slots, current 0, moving left on a living-target ability, slot 3 dead and slot 2
            // alive: index 3 is rejected and 2 is chosen.
            while (step < slotCount)
            {
                --index;
                if (index < 0)
                {
                    index = this.InitializedActorsUI.Count - 1;
                }
                ActorUI actorUi = this.InitializedActorsUI[index];
                if (actorUi != null)
                {
                    BattleActorAlly ally = this.m_battleField.GetAlly(actorUi.ActorID);
                    bool resultDead = ally != null && ally.IsDead && targetDead;
                    bool resultAlive = ally != null && !ally.IsDead && !targetDead;
                    if (resultDead || resultAlive)
                        break;
                }
                ++step;
            }
            this.m_targetActorUIIndex = index;
        }
        else
        {
            int slotCount = this.InitializedActorsUI.Count;
            int step = 0;
            int index = previousIndex;
            while (step < slotCount)
            {
                ++index;
                if (index > this.InitializedActorsUI.Count - 1)
                {
                    index = 0;
                }
                ActorUI actorUi = this.InitializedActorsUI[index];
                if (actorUi != null)
                {
                    BattleActorAlly ally = this.m_battleField.GetAlly(actorUi.ActorID);
                    bool resultDead = ally != null && ally.IsDead && targetDead;
                    bool resultAlive = ally != null && !ally.IsDead && !targetDead;
                    if (resultDead || resultAlive)
                        break;
                }
                ++step;
            }
            this.m_targetActorUIIndex = index;
        }
        // Glow and arrow are updated only when the selection moved, although the select sound has
        // already played.
        if (previousIndex != this.m_targetActorUIIndex)
        {
            AutoUpdateGlow(previousIndex);
            AutoUpdateArrow(previousIndex);
        }
    }

    /// <summary>
    /// Deactivates every slot from lastInitializedIndex to the end, including that index itself.
    /// For example, with 4 slots, passing 2 hides slots 2 and 3 and keeps 0 and 1.
    /// </summary>
    public void HideInactiveActorSlots(int lastInitializedIndex)
    {
        for (int index = lastInitializedIndex; index < this.m_actorUIItems.Count; ++index)
        {
            m_actorUIItems[index].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps an ability's targeting flags to the next state, tested in this order. Null gives
    /// Invalid. A single-part target gives SelectingEnemyTarget when more than one enemy is alive,
    /// otherwise SelectingEnemyPart directly. A single whole-actor target gives SelectingAllyTarget
    /// or SelectingEnemyTarget by TargetAllies. A multi-target gives SelectingAllAllies or
    /// SelectingAllEnemies. Anything else gives Inactive.
    /// </summary>
    private BattleUI.EState GetStateFromAbilityTargets(AbilityEffectData abilityData)
    {
        if (abilityData == null)
        {
            return EState.Invalid;
        }
        if (abilityData.IsSingleActorPartTarget)
        {
            if (this.m_battleField.BattleEnemiesAliveCount > 1)
            {
                return EState.SelectingEnemyTarget;
            }
            return EState.SelectingEnemyPart;
        }
        if (abilityData.IsSingleEntireActorTarget)
        {
            if (abilityData.TargetAllies)
            {
                return EState.SelectingAllyTarget;
            }
            return EState.SelectingEnemyTarget;
        }
        if (!abilityData.IsMultiTargetActorTarget)
        {
            return EState.Inactive;
        }
        if (abilityData.TargetAllies)
        {
            return EState.SelectingAllAllies;
        }
        return EState.SelectingAllEnemies;
    }

    /// <summary>
    /// The values 0 through 12 are explicit. Invalid is passed to SetState only briefly, since
    /// ApplyStateChange replaces it with Inactive at once.
    /// </summary>
    public enum EState
    {
        SelectingAction = 0,
        SelectingEnemyTarget = 1,
        SelectingEnemyPart = 2,
        SelectingAllyTarget = 3,
        SelectingAllEnemies = 4,
        SelectingAllAllies = 5,
        SelectingItem = 6,
        SelectingSkill = 7,
        ExecutingAction = 8,
        Inactive = 9,
        SelectingBattleResults = 10,
        BattlePaused = 11,
        Invalid = 12
    }
}
