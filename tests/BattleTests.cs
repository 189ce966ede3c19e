/*
 * Each test runs a whole battle through the game's own code. It first edits the shared Setup data
 * (actors, items, abilities, enemies), then Start wraps a CreateBattleInstanceAction step in a map
 * event, starts a new game and triggers that event, so the battle is open before the test body
 * goes on. Input goes in through Press and time through Host.Run. Assertions read the live
 * BattleField through Field and Actor, private fields through Get, and the Won and Lost variables
 * once the battle has handed control back. After the results screen is dismissed Field gives null,
 * so any battle state a test needs must be read before then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneBuilder;

/// <summary>
/// The turn-based battle (jobs 22-25), started by a CreateBattleInstanceAction step on the tile
/// (4,3) beside the new game's leader; the step's "True" and "False" lead to steps that count wins
/// and losses.
/// </summary>
public class BattleTests : GameTest
{
    /// <summary>
    /// Read back by name through GameUtils.EventData. Start's win step adds 1 to Won and its loss
    /// step adds 1 to Lost, while some scripts add 10, so the value shows which step ran.
    /// </summary>
    protected readonly Variable Won = Asset<Variable>("Won");
    protected readonly Variable Lost = Asset<Variable>("Lost");

    /// <summary>
    /// Rourke's pistol: base 20 HP damage to one enemy part, plus his attack.
    /// </summary>
    protected static AbilityEffectData Pistol(int baseFactor = 20, params object[] fields)
    {
        // Extra fields passed to Pistol go on to Ability, which lets tests switch between part,
        // whole-actor or multi targeting and turn off the critical check.
        var logic = Asset<LogicNegativeAction>("Shot", "m_baseFactor", baseFactor, "m_targetStatId", "hp");
        return Ability("Pistol", logic, fields);
    }

    /// <summary>
    /// An AI node that always makes a basic attack.
    /// </summary>
    protected static AINode Attacks()
    {
        // An empty condition list with probability 100 lets this node act on any turn. In
        // EnemyAttacksUntilItsSkillsTurnComes it ranks below a priority-10 skill node.
        return new AINode { Conditions = new List<AICondition>(), Action = Asset<AIBasicAttackAction>("Attack"), SuccessProbability = 100 };
    }

    protected BattleField Field
    {
        // Looked up anew on every use. After the battle ends, CurrentBattle is null, which
        // AttackKillsTheDroneAndTheStepAnswersTrue asserts, so Actor cannot be used from then on.
        get { return Manager<GameStateManager>().GetState<BattleState>(GameStateManager.EGameState.BattleState).CurrentBattle; }
    }

    protected BattleActor Actor(string id)
    {
        // Gives null for an ID that is not in the battle (Drone2 before its summon). A second copy
        // of an enemy answers to a suffixed ID such as "Drone_2".
        return Field.GetBattleActor(id);
    }

    /// <summary>
    /// Gives Rourke the weapon, puts the battle on the tile (4,3) and starts it in a new game, as
    /// ActionEventManager starts the action button's event.
    /// </summary>
    protected void Start(ActorData enemy, AbilityEffectData weapon, params object[] stepFields)
    {
        // The gun is appended to Setup.Items, so Setup.Items[0] stays the item the tests count.
        ItemData gun = AbilityItem("Gun", EItemType.Weapon, weapon);
        Setup.Items.Add(gun);
        Set(Setup.Actors[0], "m_weaponItemStarter", gun);
        // The test's stepFields are added after these defaults. The tests rely on their later
        // pairs taking effect, as when they pass "m_autoRunTurns" false or their own battle data
        // or event container.
        var fields = new List<object> { "m_battleFieldData", Battle(Setup, enemy), "m_autoRunTurns", true, "m_fadeInfo", new FadeInfo(),
            "m_battleEventContainer", Asset<EventContainer>("BattleEvents", "m_eventPages", new List<EventPage>()) };
        fields.AddRange(stepFields);
        // Step 1 leads to step 2 on "True" and to step 3 on "False".
        var step = Link(Step<CreateBattleInstanceAction>(1, fields.ToArray()), "True", 2, "False", 3);
        var win = Step<ControlVariables>(2, "m_variable", Won, "m_operation", ControlVariables.EOperation.Add, "m_constant", 1);
        Event(Setup.Levels["TestMap"], 4, 3, "Fight", Page(EEventTrigger.ActionButton, step, win,
            Step<ControlVariables>(3, "m_variable", Lost, "m_operation", ControlVariables.EOperation.Add, "m_constant", 1)));
        // With -1 the page ends after a win, so step 3 does not also add a loss.
        Link(win, "Default", -1);
        NewGame();
        // These frames let the new game load the map before its tile grid is read.
        Host.Run(60);
        Tile tile = Manager<LevelManager>().CurrentTileMap.m_grid[4].Rows[3];
        // The event is started directly rather than by the player's button press, so the tile it
        // came from has to be set by hand.
        tile.ActionEvent.TriggeredTile = tile;
        Manager<ActionEventManager>().TryStartEvent(tile.ActionEvent, EEventTrigger.ActionButton);
        // After these frames the battle waits on its opening turn, which is where most tests begin
        // asserting.
        Host.Run(200);
    }

    [Fact]
    public void AttackKillsTheDroneAndTheStepAnswersTrue()
    {
        ActorData drone = Enemy(Setup, "Drone", 25, 5, 1);
        Setup.Actors.Remove(drone);
        Start(drone, Pistol());
        Assert.Equal(BattleUI.EState.SelectingAction, Get(Field.UI, "m_currentState"));
        Assert.Equal("Rourke", Field.ActiveBattleActor.ID);

        // The first "a" chooses Attack and the second confirms the default target. The damage is
        // already applied before any frame runs, since the next line checks it at once.
        Press("a", "a");
        Assert.True(Actor("Drone").IsDead);
        Host.Run(300);
        // Host.Screen returns the UI as text, and the result screen lists the morale reward.
        Assert.Contains("m_moraleDescription: +10 Morale", Host.Screen());
        Press("a");
        Host.Run(120);
        // Once the results are dismissed, the "True" branch has run once, the battle is gone, and
        // the item's amount reads 3.
        Assert.Equal(1, GameUtils.EventData.GetVariableValue("Won"));
        Assert.Null(Field);
        Assert.Equal(3, GameUtils.Inventory.GetAmount(Setup.Items[0]));
    }

    [Fact]
    public void TwoCopiesOfAnEnemyAreTargetedApartAndASkillOnAllEnemiesHurtsBothAndPaysItsMorale()
    {
        var blast = Asset<LogicNegativeActionMulti>("Blast", "m_baseFactor", 10, "m_targetStatId", "hp");
        Set(Setup.Actors[0], "m_abilities", new List<AbilityEffectData> { Ability("Blast", blast, "m_isSingleActorPartTarget", false,
            "m_isMultiTargetActorTarget", true, "m_moraleRequirement", 20, "m_avoidCriticalCheck", true) });
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        ActorData drone = Enemy(Setup, "Drone", 100, 1, 1);
        BattleFieldData twins = Battle(Setup, drone);
        twins.EnemyDescriptors.Add(new BattleFieldEnemyDescriptor { ActorData = drone, InitialLevel = 1 });
        Start(drone, Pistol(20, "m_isSingleActorPartTarget", false, "m_isSingleEntireActorTarget", true), "m_battleFieldData", twins);
        var popup = (TargetInfoUI)Get(Field.GetComponentInChildren<BattlePopups>(true), "m_targetInfoUI");
        List<BattleActor> drones = Field.BattleEnemiesAlive;

        // "right" moves the target from the first copy to the second. Both copies show the name
        // "Drone", so the HP values below are what tell them apart.
        Press("a", "right");
        Assert.Equal("Drone", Text((TargetInfoDescriptorUI)Get(popup, "m_targetInfoDescriptor"), "m_actorName"));
        Press("a");
        Host.Run(300);
        // 100 → 74 on the second copy only: the whole-actor shot hit just the chosen copy.
        Assert.Equal(new[] { 100, 74 }, drones.Select(enemy => enemy.Stats.CurrentHP));

        int morale = Actor("Rourke").Stats.CurrentMorale;
        int turn = Field.CurrentTurn;
        // Opens the third action menu and confirms Blast. The multi-target list then shows both
        // copies.
        Press("right", "right", "a", "a");
        var list = (MultiTargetInfoUI)Get(Field.UI, "m_multiTargetInfoUI");
        Assert.Equal(new[] { "Drone", "Drone" }, list.Descriptors.Select(descriptor => Text(descriptor, "m_actorName")));
        Press("a");
        Host.Run(300);
        // Both copies lost the same 16 (100 → 84 and 74 → 58), and the morale requirement of 20
        // was paid once.
        Assert.Equal(new[] { 84, 58 }, drones.Select(enemy => enemy.Stats.CurrentHP));
        Assert.Equal(morale - 20, Actor("Rourke").Stats.CurrentMorale);
        Assert.True(Field.CurrentTurn > turn);
    }

    [Fact]
    public void ItemsAndSkillsAreCastOnAlliesWithTheirCosts()
    {
        var heal = Asset<LogicPositiveAction>("Heal", "m_baseFactor", 2, "m_targetStatId", "hp", "m_useAttackStat", false);
        Set(Setup.Items[0], "m_itemAbility", Ability("Patch", heal, "m_isSingleActorPartTarget", false,
            "m_isSingleEntireActorTarget", true, "m_targetAllies", true, "m_avoidCriticalCheck", true));
        var rally = Asset<LogicPositiveActionMulti>("Rally", "m_baseFactor", 1, "m_targetStatId", "hp", "m_useAttackStat", false);
        Set(Setup.Actors[0], "m_abilities", new List<AbilityEffectData> { Ability("Rally", rally, "m_isSingleActorPartTarget", false,
            "m_isMultiTargetActorTarget", true, "m_targetAllies", true, "m_moraleRequirement", 20, "m_avoidCriticalCheck", true) });
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(Enemy(Setup, "Drone", 100, 3, 10, Attacks()), Pistol(), "m_startWithAllyId", "Drone");
        BattleActor rourke = Actor("Rourke");
        int morale = rourke.Stats.CurrentMorale;

        // Picks the item menu, then Patch, then Rourke. The item is used up and the heal lands
        // before any frame runs.
        Press("right", "a", "a", "a");
        Assert.Equal(0, GameUtils.Inventory.GetAmount(Setup.Items[0]));
        Assert.Equal(rourke.TotalHP - 1, rourke.Stats.CurrentHP);
        Host.Run(300);
        Press("right", "right", "a", "a", "a");
        Assert.Equal(morale - 20, rourke.Stats.CurrentMorale);
        Assert.Equal(rourke.TotalHP, rourke.Stats.CurrentHP);
    }

    [Fact]
    public void MoraleSkillsAddTheirVariationOnceAndFillMoraleToItsMaximum()
    {
        var cheer = Asset<LogicPositiveActionMulti>("Cheer", "m_baseFactor", 10, "m_randomVariationOverBaseFactor", 100,
            "m_targetStatId", "morale", "m_useAttackStat", false);
        var rouse = Asset<LogicFillStat>("Rouse", "m_statId", "morale");
        Set(Setup.Actors[0], "m_abilities", new List<AbilityEffectData> {
            Ability("Cheer", cheer, "m_isSingleActorPartTarget", false, "m_isMultiTargetActorTarget", true, "m_targetAllies", true, "m_avoidCriticalCheck", true),
            Ability("Rouse", rouse, "m_isSingleActorPartTarget", false, "m_isSingleEntireActorTarget", true, "m_targetAllies", true) });
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(Enemy(Setup, "Drone", 100, 3, 10), Pistol());
        BattleActor rourke = Actor("Rourke");
        int morale = rourke.Stats.CurrentMorale;
        // Euphoria gives the whole variation, so Cheer adds exactly 10 + 10.
        rourke.StatusEffects.AddStatus(ECharacterStatusType.Euphory, -1);

        Press("right", "right", "a", "a", "a");
        Host.Run(300);
        // Cheer aims at every ally but added its base plus variation only once: 10 + 10 = 20.
        Assert.Equal(morale + 20, rourke.Stats.CurrentMorale);
        // Moves one entry further to choose the second skill, Rouse, which fills morale to
        // GetMaxMorale.
        Press("right", "right", "a", "right", "a", "a");
        Host.Run(300);
        Assert.Equal(rourke.Stats.GetMaxMorale(), rourke.Stats.CurrentMorale);
    }

    [Fact]
    public void EnemyAttacksUntilItsSkillsTurnComes()
    {
        var emp = Asset<LogicNegativeAction>("EMP", "m_baseFactor", 20, "m_targetStatId", "morale", "m_useAttackStat", false);
        // Activate turn 1 does not mean the drone's first action. By the time Rourke first acts it
        // has already attacked once (HP 3 down), and the EMP comes within the next two rounds.
        var skill = new AINode { Conditions = new List<AICondition> { Asset<AISpecificTurnCondition>("Turn1", "m_activateTurn", 1) },
            Action = Asset<AISkillAction>("Cast", "m_abilityID", "EMP"), SuccessProbability = 100, Priority = 10 };
        ActorData drone = Enemy(Setup, "Drone", 100, 3, 10, skill, Attacks());
        Set(drone, "m_abilities", new List<AbilityEffectData> { Ability("EMP", emp, "m_isSingleActorPartTarget", false,
            "m_isSingleEntireActorTarget", true, "m_avoidCriticalCheck", true) });
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        // Pistol(0) deals only Rourke's attack, so the 100-HP drone lives through both shots.
        Start(drone, Pistol(0), "m_startWithAllyId", "Drone");
        BattleActor rourke = Actor("Rourke");
        Assert.Equal("Rourke", Field.ActiveBattleActor.ID);
        Assert.Equal(rourke.TotalHP - 3, rourke.Stats.CurrentHP);
        int morale = rourke.Stats.CurrentMorale;
        Press("a", "a");
        Host.Run(200);
        Press("a", "a");
        Host.Run(200);
        Assert.Equal(morale - 20, rourke.Stats.CurrentMorale);
        // HP has not changed since the first attack, so the drone's later action was the EMP and
        // not another attack.
        Assert.Equal(rourke.TotalHP - 3, rourke.Stats.CurrentHP);
    }

    [Fact]
    public void MoraleRewardAndTheHPLeftGoBackToTheParty()
    {
        Set(Setup.Actors[0].StatCustomizers.Find(x => x.StatID == "morale"), "InitialQuantity", 99);
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(Enemy(Setup, "Drone", 25, 3, 10, Attacks()), Pistol(), "m_startWithAllyId", "Drone");
        int hp = Actor("Rourke").Stats.CurrentHP;
        int morale = Actor("Rourke").Stats.CurrentMorale;
        Press("a", "a");
        Host.Run(300);
        // "down" then "a" closes the result screen, after which the battle writes back to the
        // party actor.
        Press("down", "a");
        Host.Run(120);

        Actor rourke = GameUtils.PartyMembers.GetActivePartyActor("Rourke");
        // The party's persistent HP equals the HP Rourke had in battle, and his morale is higher
        // by the reward of 10.
        Assert.Equal(hp, rourke.PersistentStats.CurrentHP);
        Assert.Equal(morale + 10, rourke.PersistentStats.CurrentMorale);
        Assert.Equal(1, GameUtils.EventData.GetVariableValue("Won"));
    }

    [Fact]
    public void DefeatShowsGameOverAndContinueOpensTheLoadList()
    {
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        // With Rourke the only ally and the drone acting first, the party loses without any input.
        Start(Enemy(Setup, "Drone", 25, 50, 10, Attacks()), Pistol(), "m_startWithAllyId", "Drone");
        Host.Run(300);
        Assert.Contains("views: GameOverMenu", Host.Screen());

        // On the game-over screen, "a" (continue) opens the save/load list.
        Press("a");
        Assert.Contains("views: SaveLoadMenu", Host.Screen());
    }

    [Fact]
    public void DefeatWithGameOverIgnoredAnswersFalseInTheWorld()
    {
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        // With m_ignoreGameOver the defeat takes the "False" branch and returns to the world.
        Start(Enemy(Setup, "Drone", 25, 50, 10, Attacks()), Pistol(), "m_startWithAllyId", "Drone",
            "m_ignoreGameOver", true);
        Host.Run(300);
        Assert.Equal(1, GameUtils.EventData.GetVariableValue("Lost"));
        Assert.Equal(GameStateManager.EGameState.WorldState, Manager<GameStateManager>().CurrentStateType);
        // The defeated leader comes back with 1 HP in the party.
        Assert.Equal(1, GameUtils.PartyMembers.GetActivePartyActor("Rourke").PersistentStats.CurrentHP);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DamageTakesThePartsDefenseThenAddsAttackAndVariation(bool wholeActor)
    {
        ActorData drone = Enemy(Setup, "Drone", 100, 3, 1);
        Set(drone.ActorParts[0], "m_defense", 15);
        Start(drone, Pistol(20, "m_avoidCriticalCheck", true, "m_isSingleActorPartTarget", !wholeActor, "m_isSingleEntireActorTarget", wholeActor));
        // The variation is set on the live weapon's logic after Start, so only this battle uses
        // it.
        Set(Field.BattleActorsList.Find(x => x.ID == "Rourke").Weapon.Data.ItemAbility.Logics[0], "m_randomVariationOverBaseFactor", 10);

        int attack = Actor("Rourke").Stats.CurrentAttack;
        Press("a", "a");
        // Expected loss: base 20 minus the part's defense 15 = 5, plus attack, plus a variation of
        // up to 10% of the base 20, which is 2. The theory checks that both part and whole-actor
        // targeting subtract the part's defense.
        Assert.InRange(Actor("Drone").Stats.CurrentHP, 100 - (5 + attack + 2), 100 - (5 + attack));
    }

    [Fact]
    public void AHitOnAnAllyCountsTheDefenseOfItsArmorNotItsHP()
    {
        ActorData drone = Enemy(Setup, "Drone", 100, 3, 10, Attacks());
        Set(drone.WeaponItemStarter.ItemAbility.Logics[0], "m_baseFactor", 10);
        ItemData vest = AbilityItem("Vest", EItemType.Armor, null);
        vest.ItemStatModifiers.Add(Asset<ItemStatModifier>("VestHP", "StatID", "hp", "Quantity", 10));
        Setup.Items.Add(vest);
        Set(Setup.Actors[0], "m_armorItemStarter", vest);
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(drone, Pistol(), "m_startWithAllyId", "Drone");

        BattleActor rourke = Actor("Rourke");
        int hp = GameUtils.PartyMembers.GetActivePartyActor("Rourke").PersistentStats.CurrentHP;
        // The expected loss is the drone's base 10 minus Rourke's CurrentDefense plus 3, with no
        // term for the vest: its HP bonus does not count as defense.
        Assert.Equal(hp - (10 - rourke.Stats.CurrentDefense + 3), rourke.Stats.CurrentHP);
    }

    [Fact]
    public void DemoralizedHalvesAndCriticalRaisesTheDamage()
    {
        // Morale 0 makes Rourke demoralized, and luck 99 is meant to force the critical hit.
        Set(Setup.Actors[0].StatCustomizers.Find(x => x.StatID == "morale"), "DefaultGrowthQuantity", 0);
        Set(Setup.Actors[0].StatCustomizers.Find(x => x.StatID == "morale"), "InitialQuantity", 0);
        Set(Setup.Actors[0].StatCustomizers.Find(x => x.StatID == "luck"), "InitialQuantity", 99);
        Start(Enemy(Setup, "Drone", 100, 3, 1), Pistol());
        Assert.True(Actor("Rourke").StatusEffects.IsDemoralized);

        int attack = Actor("Rourke").Stats.CurrentAttack;
        Press("a", "a");
        int halved = Mathf.RoundToInt((20 + attack) * 0.5f);
        // The halving is rounded first and then the ×1.45 critical. For example, an attack of 6
        // gives (20+6)×0.5 = 13, then 13×1.45 = 18.85, which rounds to 19, leaving 81.
        Assert.Equal(100 - Mathf.RoundToInt(halved * 1.45f), Actor("Drone").Stats.CurrentHP);
    }

    [Fact]
    public void AnEvadingPartTakesNoDamage()
    {
        ActorData drone = Enemy(Setup, "Drone", 100, 3, 1);
        // 100% evasion on the only part makes every shot miss.
        Set(drone.ActorParts[0], "m_evasionPercentage", 100);
        Start(drone, Pistol());

        Press("a", "a");
        Assert.Equal(100, Actor("Drone").Stats.CurrentHP);
    }

    [Fact]
    public void BleedingCostsATenthOfMaxHPAtMost80AndParalysisSkipsTheTurn()
    {
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(Enemy(Setup, "Drone", 1000, 3, 10, Attacks()), Pistol(0));
        BattleActor drone = Actor("Drone");
        drone.StatusEffects.AddStatus(ECharacterStatusType.Bleed, 2);
        drone.StatusEffects.AddStatus(ECharacterStatusType.Paralysis, 1);

        Press("a", "a");
        Host.Run(400);
        // Pistol(0) takes exactly Rourke's attack. A tenth of 1000 HP is 100, which bleed caps at
        // 80.
        Assert.Equal(1000 - Actor("Rourke").Stats.CurrentAttack - 80, drone.Stats.CurrentHP);
        // Paralysis skipped the drone's attack, so Rourke keeps full HP and the turn count stays
        // at 1.
        Assert.Equal(Actor("Rourke").TotalHP, Actor("Rourke").Stats.CurrentHP);
        Assert.Equal(1, Field.CurrentTurn);
        // The bleed count still reads 2 after it fired.
        Assert.Equal(2, drone.StatusEffects.CurrentStatus[ECharacterStatusType.Bleed]);
    }

    [Fact]
    public void TheForcedStarterGoesFirstThenTheFastest()
    {
        Start(Enemy(Setup, "Drone", 100, 3, 10), Pistol(), "m_startWithAllyId", "Ivan");

        Assert.Equal("Ivan", Field.ActiveBattleActor.ID);
        // After the forced starter, the rest of the queue follows speed: the drone comes before
        // Rourke.
        Assert.Equal(new[] { "Drone", "Rourke" }, Field.TurnOrderQueue.ToArray().Select(x => x.ID));
    }

    [Fact]
    public void ABattleScriptLocksSkillsAndSummonsADroneOnceTheFirstIsLow()
    {
        ActorData backup = Enemy(Setup, "Drone2", 30, 1, 1);
        // Turns run only through step 3, since Start passes m_autoRunTurns false. Step 4 ends the
        // script unless the drone is below 10 HP.
        var script = Script("Script",
            Step<SetActorActionEnabled>(1, "m_targetActorId", "Rourke", "m_battleActionMenu", "Attack", "m_actionEnabled", true),
            Step<SetActorActionEnabled>(2, "m_targetActorId", "Rourke", "m_battleActionMenu", "Skills", "m_actionEnabled", false),
            Step<RunBattleTurn>(3),
            Link(Step<WaitForActorStat>(4, "m_actorId", "Drone", "m_targetStatID", "hp", "m_quantity", 10, "m_lessThan", true), "True", 5, "False", -1),
            Step<SummonBattleEnemyActor>(5, "m_actorFieldDescriptor", new BattleFieldEnemyDescriptor { ActorData = backup, InitialLevel = 1 }));
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(Enemy(Setup, "Drone", 30, 5, 1), Pistol(), "m_autoRunTurns", false, "m_battleEventContainer", script);
        ActorActionsUI actions = Field.GetAlly("Rourke").ActorUI.ActionsContainer;
        Assert.False(actions.HasActionAvailable("skills"));
        Assert.True(actions.HasActionAvailable("attack"));
        Assert.Null(Actor("Drone2"));

        Press("a", "a");
        Host.Run(300);
        // One shot took 30 → 4, under 10, so step 5 summoned Drone2.
        Assert.Equal(4, Actor("Drone").Stats.CurrentHP);
        Assert.NotNull(Actor("Drone2"));
    }

    [Fact]
    public void AnEnemySummonedBesideTwinsJoinsTheBattleAndTheTwinsStayApart()
    {
        ActorData drone = Enemy(Setup, "Drone", 30, 5, 1);
        BattleFieldData twins = Battle(Setup, drone);
        twins.EnemyDescriptors.Add(new BattleFieldEnemyDescriptor { ActorData = drone, InitialLevel = 1 });
        var script = Script("Script", Step<SummonBattleEnemyActor>(1, "m_actorFieldDescriptor",
            new BattleFieldEnemyDescriptor { ActorData = Enemy(Setup, "Drone2", 30, 1, 1), InitialLevel = 1 }));
        Start(drone, Pistol(), "m_battleFieldData", twins, "m_battleEventContainer", script);

        Assert.NotNull(Actor("Drone2"));
        // The two copies are separate actors under "Drone" and "Drone_2", and with the summon
        // three enemies are alive.
        Assert.NotSame(Actor("Drone"), Actor("Drone_2"));
        Assert.Equal(3, Field.BattleEnemiesAlive.Count);
    }

    [Fact]
    public void ControlStepsForceStatsStatusBackgroundAndAnimationThenEndTheBattle()
    {
        var ruins = new Sprite { name = "Ruins" };
        var script = Script("Script",
            Step<ForceBattleActorStatQuantity>(1, "m_battleActorId", "Drone", "m_statID", "hp", "m_quantity", 3),
            Step<ForceBattleActorStatus>(2, "m_battleActorId", "Rourke", "m_status", ECharacterStatusType.Paralysis, "m_setAsInfinite", true),
            Step<ForceBattleActorStatQuantity>(3, "m_battleActorId", "Rourke", "m_statID", "hp", "m_quantity", -5, "m_addToCurrentValue", true),
            Step<BattleFillStat>(4, "m_battleActorId", "Rourke", "m_statID", "hp"),
            Step<SetBattleFieldBackground>(5, "m_battleFieldBackground", ruins),
            Step<PlayBattleActorAnimation>(6, "m_actorId", "Drone", "m_animationStateId", "Hit", "m_battleAnimationTarget", EBattleAnimationTarget.Actor),
            Step<ForceBattleActorKill>(7, "m_battleActorId", "Drone"),
            Step<ForceEndBattle>(8, "m_result", true));
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(Enemy(Setup, "Drone", 30, 5, 1), Pistol(), "m_autoRunTurns", false, "m_battleEventContainer", script);
        BattleActor rourke = Actor("Rourke");
        // The steps run in order, so step 4's fill undoes step 3's −5 and Rourke ends at TotalHP.
        Assert.Equal(StatusEffects.kStatusInfiniteValue, rourke.StatusEffects.CurrentStatus[ECharacterStatusType.Paralysis]);
        Assert.Equal(rourke.TotalHP, rourke.Stats.CurrentHP);
        Assert.Same(ruins, ((SpriteRenderer)Get(Field.World, "m_fieldBackground")).sprite);
        Assert.True(Actor("Drone").IsDead);
        // A forced win leaves the results screen up until "a" is pressed, and only then does the
        // "True" branch add to Won.
        Assert.Equal(BattleUI.EState.SelectingBattleResults, Get(Field.UI, "m_currentState"));

        Press("a");
        Host.Run(120);
        Assert.Equal(1, GameUtils.EventData.GetVariableValue("Won"));
    }

    [Fact]
    public void AWaitStepAnswersFalseWhenTheBattleEndsFirst()
    {
        var script = Script("Script",
            Step<SetAutoRunTurns>(1, "m_autoRunTurns", true, "m_callNextTurn", true),
            Link(Step<WaitForActorStat>(2, "m_actorId", "Drone", "m_targetStatID", "hp", "m_quantity", 10, "m_lessThan", true), "True", 3, "False", 4),
            Link(Step<ControlVariables>(3, "m_variable", Won, "m_operation", ControlVariables.EOperation.Add, "m_constant", 10), "Default", -1),
            Step<ControlVariables>(4, "m_variable", Lost, "m_operation", ControlVariables.EOperation.Add, "m_constant", 10));
        Start(Enemy(Setup, "Drone", 25, 5, 1), Pistol(), "m_autoRunTurns", false, "m_battleEventContainer", script);

        Press("a", "a");
        Host.Run(300);
        Press("a");
        Host.Run(120);
        Assert.Equal(1, GameUtils.EventData.GetVariableValue("Won"));
        // The battle ended before the wait came true, so the script's "False" step added 10 to
        // Lost, while Start's own "True" step added 1 to Won.
        Assert.Equal(10, GameUtils.EventData.GetVariableValue("Lost"));
    }

    [Fact]
    public void AStepThatWinsTheBattleAtATurnsEndLeavesTheResultsOnScreen()
    {
        var script = Script("Script",
            Link(Step<WaitForActorStat>(1, "m_actorId", "Drone", "m_targetStatID", "hp", "m_quantity", 10, "m_lessThan", true), "True", 2, "False", -1),
            Step<ForceEndBattle>(2, "m_result", true));
        Set(Setup.Actors[1], "m_notIncludeInBattle", true);
        Start(Enemy(Setup, "Drone", 30, 1, 1), Pistol(), "m_battleEventContainer", script);

        Press("a", "a");
        Host.Run(300);
        // The shot takes the drone from 30 to 4, so the wait answers "True" and ForceEndBattle
        // wins at the end of that turn, leaving the results on screen until "a".
        Assert.Equal(BattleUI.EState.SelectingBattleResults, Get(Field.UI, "m_currentState"));
        Press("a");
        Host.Run(120);
        Assert.Equal(1, GameUtils.EventData.GetVariableValue("Won"));
    }

    [Fact]
    public void APausedBattleHidesTheAlliesAndRunsNoTurnUntilResumed()
    {
        var script = Script("Script", Step<SetBattlePaused>(1, "m_paused", true), Step<RunBattleTurn>(2));
        Start(Enemy(Setup, "Drone", 25, 5, 1), Pistol(), "m_autoRunTurns", false, "m_battleEventContainer", script);
        Assert.Equal(BattleUI.EState.BattlePaused, Get(Field.UI, "m_currentState"));
        Assert.False(((GameObject)Get(Field.UI, "m_alliesContainer")).activeSelf);
        // Although step 2 ran a turn, the pause left no actor active.
        Assert.Null(Field.ActiveBattleActor);

        EventContainer resume = Script("Resume", Step<SetBattlePaused>(1, "m_paused", false),
            Step<SetAutoRunTurns>(2, "m_autoRunTurns", true, "m_callNextTurn", true));
        // Resuming takes a separate Autorun event, since the battle's own script has already
        // finished.
        Manager<ActionEventManager>().TryStartEvent(new ActionEvent(resume), EEventTrigger.Autorun);
        Host.Run(60);
        Assert.True(((GameObject)Get(Field.UI, "m_alliesContainer")).activeSelf);
        Assert.Equal("Rourke", Field.ActiveBattleActor.ID);
    }
}
