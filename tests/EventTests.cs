/*
 * Checks the event engine by placing events on the test map through SceneBuilder, starting a new
 * game, then firing the event on tile (4,3) with Trigger and reading the results back from
 * GameUtils.EventData. EventTest holds the shared pieces: the Count variable asset, the test map,
 * the Add step builder, Trigger and Value. Each test builds its events on the Setup map before
 * NewGame, because the game is built from Setup when it boots. Variables a test needs are set
 * through EventData only after NewGame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneBuilder;

/// <summary>
/// Events on the tile (4,3) beside the new game's leader, started as the action button starts them.
/// </summary>
public abstract class EventTest : GameTest
{
    /// <summary>
    /// Add steps write to this asset, and tests read it back by the same name through
    /// Value("Count").
    /// </summary>
    protected readonly Variable Count = Asset<Variable>("Count");

    /// <summary>
    /// The Setup map that NewGame builds the level from, so events put on it must be added before
    /// NewGame.
    /// </summary>
    protected GameObject Map
    {
        get { return Setup.Levels["TestMap"]; }
    }

    /// <summary>
    /// The id is the step number that Link branches refer to; the step adds the constant to the
    /// variable.
    /// </summary>
    protected static ControlVariables Add(int id, Variable variable, int value)
    {
        return Step<ControlVariables>(id, "m_variable", variable, "m_operation", ControlVariables.EOperation.Add, "m_constant", value);
    }

    /// <summary>
    /// Starts the event on (4,3) as ActionEventManager.CheckActionButtonEvent does, then runs frames.
    /// </summary>
    protected bool Trigger(EEventTrigger trigger = EEventTrigger.ActionButton, int frames = 20)
    {
        // Reads the tile from the loaded map, not from the Setup map, so the live event made at
        // load is the one started.
        Tile tile = Manager<LevelManager>().CurrentTileMap.m_grid[4].Rows[3];
        // Set before TryStartEvent, in the same way as the action button path, so the event runs
        // with the tile it was started from.
        tile.ActionEvent.TriggeredTile = tile;
        // False when no page has this trigger or an event is already running, as the tests below
        // assert.
        bool started = Manager<ActionEventManager>().TryStartEvent(tile.ActionEvent, trigger);
        // Runs frames after the start so that steps short enough to finish have done their work
        // before the caller asserts.
        Host.Run(frames);
        return started;
    }

    protected static int Value(string variable)
    {
        return GameUtils.EventData.GetVariableValue(variable);
    }

}

/// <summary>
/// The event engine (job 13), the branch steps (job 15) and the switch and variable steps (job 16).
/// </summary>
public class EventTests : EventTest
{
    [Fact]
    public void ActionButtonRunsTheLastPageWhoseConditionsHold()
    {
        // This page needs self switch A; once the first run turns A on, it is the last page whose
        // conditions hold and it takes over.
        EventPage again = Page(EEventTrigger.ActionButton, Add(1, Count, 10));
        again.EventConditions.SelfSwitchA = ESelfSwitch.SelfA;
        // With no m_switch given, the step turns on switch A, stored under the event name as
        // SignSelfA.
        Event(Map, 4, 3, "Sign", Page(EEventTrigger.ActionButton, Add(1, Count, 1),
            Step<ControlSelfSwitches>(2, "m_operation", ControlSelfSwitches.EOperation.On)), again);
        NewGame();

        // First run: Count goes from 0 to 1 and SignSelfA is set. Second run: the again page adds
        // 10, so 1 + 10 = 11.
        Assert.True(Trigger());
        Assert.Equal(1, Value("Count"));
        Assert.True(GameUtils.EventData.GetSwitchValue("SignSelfA"));
        Assert.True(Trigger());
        Assert.Equal(11, Value("Count"));
    }

    [Fact]
    public void PagesNeedTheirSwitchAndVariableThresholdAndTrigger()
    {
        EventPage open = Page(EEventTrigger.ActionButton, Add(1, Count, 100));
        open.EventConditions.SwitchA = Asset<Switch>("Door");
        open.EventConditions.Variable = Asset<Variable>("Keys");
        open.EventConditions.VariableValue = 5;
        Event(Map, 4, 3, "Gate", Page(EEventTrigger.ActionButton, Add(1, Count, 1)), open);
        NewGame();
        GameUtils.EventData.SetVariableValue("Keys", 5);

        // No page has a PlayerStep trigger, so nothing starts.
        Assert.False(Trigger(EEventTrigger.PlayerStep));
        // Keys is 5 but Door is off, so the first page runs and Count becomes 1.
        Assert.True(Trigger());
        GameUtils.EventData.SetSwitchValue("Door", true);
        GameUtils.EventData.SetVariableValue("Keys", 4);
        // Door is on but Keys is 4, so the first page still runs: Count 2.
        Assert.True(Trigger());
        Assert.Equal(2, Value("Count"));
        GameUtils.EventData.SetVariableValue("Keys", 5);
        // Both conditions hold, so the open page adds 100: Count 102.
        Assert.True(Trigger());
        Assert.Equal(102, Value("Count"));
    }

    [Fact]
    public void ASessionSelfSwitchIsKeptOnTheTileAndNotSaved()
    {
        EventPage after = Page(EEventTrigger.ActionButton, Add(1, Count, 10));
        after.EventConditions.SelfSwitchB = ESelfSwitch.SelfB;
        // m_saveSwitchOperation false makes self switch B a session switch.
        Event(Map, 4, 3, "Crate", Page(EEventTrigger.ActionButton, Step<ControlSelfSwitches>(1, "m_operation", ControlSelfSwitches.EOperation.On,
            "m_switch", ESelfSwitch.SelfB, "m_saveSwitchOperation", false)), after);
        NewGame();

        // The first run turns B on and the second runs the after page, adding 10; SwitchList stays
        // empty, so B was kept on the tile's event and not among the saved switches.
        Trigger();
        Trigger();
        Assert.Equal(10, Value("Count"));
        Assert.Empty(GameUtils.EventData.SwitchList);
    }

    [Fact]
    public void APageWithAnotherActorReplacesTheSpawnedOne()
    {
        // The first page turns on self switch A and shows Guard; the second page needs A and shows
        // Monk.
        EventPage first = Page(EEventTrigger.ActionButton, Step<ControlSelfSwitches>(1, "m_operation", ControlSelfSwitches.EOperation.On));
        first.EventActor = Npc(Setup, "Guard", typeof(GridBehaviour), EEntityInteraction.Look);
        EventPage second = Page(EEventTrigger.ActionButton, Add(1, Count, 1));
        second.EventActor = Npc(Setup, "Monk", typeof(GridBehaviour), EEntityInteraction.Look);
        second.EventConditions.SelfSwitchA = ESelfSwitch.SelfA;
        Event(Map, 4, 3, "Post", first, second);
        NewGame();

        // After two runs the Monk page is current, and the tile's resident must be the Monk's
        // instance, which shows the Guard instance was replaced.
        Trigger();
        Trigger();
        Tile tile = Manager<LevelManager>().CurrentTileMap.m_grid[4].Rows[3];
        Assert.Equal("Monk", tile.ActionEvent.CurrentActor.ID);
        Assert.Same(tile.ActionEvent.CurrentActor.GridBehaviourInstance, tile.Resident);
    }

    [Fact]
    public void AnEventThatAffectsTilesPastTheMapEdgeMarksThoseUpToIt()
    {
        // From (8,3), three tiles to the right would be (9,3), (10,3) and (11,3); only column 9
        // lies inside the 10-wide map.
        EventContainer fence = Event(Map, 8, 3, "Fence", Page(EEventTrigger.PlayerStep, Add(1, Count, 1)));
        fence.AffectQuantity = 3;
        fence.AffectDirection = EDirection.Right;
        NewGame();

        TileMap map = Manager<LevelManager>().CurrentTileMap;
        // (9,3) shares the fence's event, and the tiles past the edge do not stop the game from
        // loading.
        Assert.Same(map.m_grid[8].Rows[3].ActionEvent, map.m_grid[9].Rows[3].ActionEvent);
        // The game still plays: once the fade ends, the leader steps from (3,3) to (4,3).
        Host.Run(40);
        Press("right");
        Assert.Contains("Rourke at (4, 3)", Host.Screen());
    }

    [Fact]
    public void ARunningEventBlocksWalkingAndIsNotStartedAgain()
    {
        // A 2-second wait, then add 1.
        Event(Map, 4, 3, "Wait", Page(EEventTrigger.ActionButton, Step<WaitAction>(1, "m_totalTime", 2f), Add(2, Count, 1)));
        NewGame();

        Assert.True(Trigger());
        Assert.True(Manager<ActionEventManager>().IsEventRunning);
        // While the wait runs, a second start is refused.
        Assert.False(Trigger());
        // Walking is blocked during the event: the leader stays at (3,3).
        Press("right");
        Assert.Contains("Rourke at (3, 3)", Host.Screen());
        // 120 frames outlast the wait, and Count is 1, so the step ran only once.
        Host.Run(120);
        Assert.Equal(1, Value("Count"));
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
        Press("right");
        Assert.Contains("Rourke at (4, 3)", Host.Screen());
    }

    [Fact]
    public void AnAutorunPageThatFadesRunsWhenTheMapLoadsAndTheLeaderWalksAfterIt()
    {
        // Fade out, wait half a second, fade in, then add 1, on a tile away from the leader.
        Event(Map, 8, 8, "Intro", Page(EEventTrigger.Autorun, Step<FadeAction>(1, "m_mode", TransitionsManager.ETransitionMode.Out),
            Step<WaitAction>(2, "m_totalTime", 0.5f), Step<FadeAction>(3, "m_mode", TransitionsManager.ETransitionMode.In), Add(4, Count, 1)));
        NewGame();

        // Nothing calls Trigger: the Autorun page starts on its own once the map loads, and 150
        // frames cover both fades and the wait.
        Host.Run(150);
        Assert.Equal(1, Value("Count"));
        // Once the fades end, control returns and the leader can walk.
        Press("right");
        Assert.Contains("Rourke at (4, 3)", Host.Screen());
    }

    [Fact]
    public void SwitchAndVariableStepsRunInOrder()
    {
        // Door is turned on, Count gets 5 twice (10), and self switch C is turned on and then off.
        Event(Map, 4, 3, "Chest", Page(EEventTrigger.ActionButton,
            Step<ControlSwitches>(1, "m_switch", Asset<Switch>("Door"), "m_operation", ControlSwitches.EOperation.On),
            Add(2, Count, 5), Add(3, Count, 5),
            Step<ControlSelfSwitches>(4, "m_operation", ControlSelfSwitches.EOperation.On, "m_switch", ESelfSwitch.SelfC),
            Step<ControlSelfSwitches>(5, "m_operation", ControlSelfSwitches.EOperation.Off, "m_switch", ESelfSwitch.SelfC)));
        NewGame();

        Trigger();
        Assert.True(GameUtils.EventData.GetSwitchValue("Door"));
        Assert.Equal(10, Value("Count"));
        // C ends off but is still in SwitchList, since without m_saveSwitchOperation false the
        // self switch is stored even when it is turned off.
        Assert.False(GameUtils.EventData.GetSwitchValue("ChestSelfC"));
        Assert.Contains(GameUtils.EventData.SwitchList, x => x.ID == "ChestSelfC");
    }

    /// <summary>
    /// Count starts at 7, Three at 3, and the constant defaults to 2: 7+2=9, 7-2=5, 7*2=14, 7/2=3
    /// by integer division, replace gives 2, 7*Three=21, and dividing by a constant of 0 leaves 7.
    /// </summary>
    [Theory]
    [InlineData(ControlVariables.EOperation.Add, ControlVariables.EOperands.Constant, 9)]
    [InlineData(ControlVariables.EOperation.Substract, ControlVariables.EOperands.Constant, 5)]
    [InlineData(ControlVariables.EOperation.Multiply, ControlVariables.EOperands.Constant, 14)]
    [InlineData(ControlVariables.EOperation.Divide, ControlVariables.EOperands.Constant, 3)]
    [InlineData(ControlVariables.EOperation.Replace, ControlVariables.EOperands.Constant, 2)]
    [InlineData(ControlVariables.EOperation.Multiply, ControlVariables.EOperands.Variable, 21)]
    [InlineData(ControlVariables.EOperation.Divide, ControlVariables.EOperands.Constant, 7, 0)]
    public void VariableOperationsUseAConstantOrAVariable(ControlVariables.EOperation operation, ControlVariables.EOperands operands, int expected, int constant = 2)
    {
        // Both the constant and the variable operand are always set; m_operands picks which one
        // the step uses.
        Event(Map, 4, 3, "Math", Page(EEventTrigger.ActionButton, Step<ControlVariables>(1, "m_variable", Count, "m_operation", operation,
            "m_operands", operands, "m_constant", constant, "m_variableOperand", Asset<Variable>("Three"))));
        NewGame();
        GameUtils.EventData.SetVariableValue("Count", 7);
        GameUtils.EventData.SetVariableValue("Three", 3);

        Trigger();
        Assert.Equal(expected, Value("Count"));
    }

    [Fact]
    public void BranchStepsFollowTheKeyOfTheirResult()
    {
        // Rourke's morale starts at 50: Medium.
        ActorData rourke = Setup.Actors[0];
        var ranges = new List<MoraleRangeDescriptor>
        {
            new MoraleRangeDescriptor { RangeType = EMoraleRange.Low, Range = new Vector2Int(0, 39) },
            new MoraleRangeDescriptor { RangeType = EMoraleRange.Medium, Range = new Vector2Int(40, 69) },
            new MoraleRangeDescriptor { RangeType = EMoraleRange.High, Range = new Vector2Int(70, 100) },
        };
        // Step 1 branches on Rourke's morale range: Medium goes to step 2, and Default ends the
        // event with -1. Steps 2 to 4 check for one of the first item, Count at 0 and the second
        // actor in the active party, and each goes on only on True.
        Event(Map, 4, 3, "Gossip", Page(EEventTrigger.ActionButton,
            Link(Step<ChoiceWithMoraleAction>(1, "m_moraleRangeDescriptors", ranges, "m_actorTarget", rourke), "Medium", 2, "Default", -1),
            Link(Step<CheckInventoryItem>(2, "m_inventoryItemGroup", new List<InventoryItemGroup> { Value<InventoryItemGroup>("m_item", Setup.Items[0], "m_quantity", 1) }), "True", 3),
            Link(Step<CheckVariableValueAction>(3, "m_targetVariable", Count, "m_variableValue", 0), "True", 4),
            Link(Step<CheckActivePartyActorAction>(4, "m_target", Setup.Actors[1]), "True", 5),
            Add(5, Count, 1)));
        NewGame();

        // First run: every check passes, so Count is 1. Second run: Count is no longer 0, step 3
        // has no link for that result, and the event ends with Count still 1.
        Trigger();
        Assert.Equal(1, Value("Count"));
        Trigger();
        Assert.Equal(1, Value("Count"));
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
    }
}
