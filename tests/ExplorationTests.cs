/*
 * Plays the new game through key presses and frame runs, then checks positions, facing, animation
 * states, event counts and loaded maps. Map edits such as walkability, side locks and events go on
 * the Setup map through TileAt before Play, while LoadedTile reads the live map built from it
 * afterwards. Guard places an NPC with an AI script and talk steps, and Track samples an entity's
 * tile each frame. Hold keeps keys down for a span, and AddCount steps let Count tell how often
 * event steps ran.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneBuilder;

/// <summary>
/// Exploration (jobs 7-12) on the new game's 10 by 10 map, where the leader Rourke starts at (3,3)
/// facing right.
/// </summary>
public class ExplorationTests : GameTest
{
    private GameObject Map
    {
        get { return Setup.Levels["TestMap"]; }
    }

    /// <summary>
    /// Read on each use from EntityManager, so it returns the entity of the game that is running.
    /// </summary>
    private static GridBehaviour Player
    {
        get { return Manager<EntityManager>().PlayerEntity; }
    }

    private static Vector2Int PlayerAt
    {
        get { return Player.Agent.CurrentTile.GridPosition; }
    }

    /// <summary>
    /// Changes the Setup map, so edits made here only take effect if they come before Play.
    /// </summary>
    private Tile TileAt(int x, int y)
    {
        return Map.GetComponent<TileMap>().m_grid[x].Rows[y];
    }

    /// <summary>
    /// The tile in the loaded map, found through TileFromGridPoint.
    /// </summary>
    private static Tile LoadedTile(int x, int y)
    {
        return Manager<LevelManager>().CurrentTileMap.TileFromGridPoint(new Vector2Int(x, y));
    }

    private static int Count
    {
        get { return GameUtils.EventData.GetVariableValue("Count"); }
    }

    /// <summary>
    /// Each run adds 1 to Count, so Count shows how many times such steps ran.
    /// </summary>
    private static ControlVariables AddCount(int id)
    {
        return Step<ControlVariables>(id, "m_variable", Asset<Variable>("Count"), "m_operation", ControlVariables.EOperation.Add, "m_constant", 1);
    }

    /// <summary>
    /// The tiles the entity stands on over the frames, each change once.
    /// </summary>
    private List<Vector2Int> Track(GridBehaviour entity, int frames)
    {
        // The start tile comes first, so the list begins with the position before any frame runs.
        var tiles = new List<Vector2Int> { entity.Agent.CurrentTile.GridPosition };
        for (int i = 0; i < frames; i++)
        {
            Host.Run(1);
            // Only changes are added: a tile held for many frames appears once, but a return to an
            // earlier tile appears again, as in 5,6,7,6,5.
            if (tiles[tiles.Count - 1] != entity.Agent.CurrentTile.GridPosition)
            {
                tiles.Add(entity.Agent.CurrentTile.GridPosition);
            }
        }
        return tiles;
    }

    private static WaitAction Wait(int id, float seconds)
    {
        return Step<WaitAction>(id, "m_totalTime", seconds);
    }

    /// <summary>
    /// A guard on the tile at (x, y) that runs the AI script, and the talk's steps on the action
    /// button.
    /// </summary>
    private ActorData Guard(int x, int y, EventContainer script, params BaseAction[] talk)
    {
        // The script goes on the actor, and the page is marked AI; the talk steps are the page's
        // action-button steps.
        ActorData guard = Npc(Setup, "Guard", typeof(GridBehaviour), EEntityInteraction.Look);
        guard.AIActionContainer = script;
        EventPage page = Page(EEventTrigger.ActionButton, talk);
        page.EventActor = guard;
        page.EntityBehaviour = EEntityBehaviour.AI;
        Event(Map, x, y, "Guard", page);
        return guard;
    }

    /// <summary>
    /// Starts a new game and waits for the map's fade in to end.
    /// </summary>
    private void Play()
    {
        NewGame();
        Host.Run(40);
    }

    /// <summary>
    /// Holds the keys for the frames, then lets go.
    /// </summary>
    private void Hold(int frames, params string[] keys)
    {
        foreach (string key in keys)
        {
            // All keys go down before any frame runs, so combinations such as x with left are seen
            // together.
            Host.Press(key, true);
        }
        Host.Run(frames);
        foreach (string key in keys)
        {
            Host.Press(key, false);
        }
        // One more frame after the release lets the release take effect before the caller checks.
        Host.Run(1);
    }

    [Fact]
    public void HoldingADirectionWalksTileByTileAndXRuns()
    {
        // With (6,3) blocked, walking right can only enter (4,3) and (5,3).
        TileAt(6, 3).Walkable = false;
        Play();
        var entered = new List<Vector2Int>();
        Manager<LevelManager>().OnTileEnter += tile => entered.Add(tile.GridPosition);

        // Three frames into holding right, the leader is already in the walk animation.
        Host.Press("right", true);
        Host.Run(3);
        Assert.Equal(EStates.Walk, Player.Animator.CurrentAnim);
        // Hold(40) with no keys only runs frames, and right is still held from the line above.
        Hold(40);
        Host.Press("right", false);
        Host.Run(10);
        // OnTileEnter fired once for each tile entered, and the wall stopped the leader at (5,3)
        // facing right.
        Assert.Equal(new[] { new Vector2Int(4, 3), new Vector2Int(5, 3) }, entered);
        Assert.Equal(EStates.Idle, Player.Animator.CurrentAnim);
        Assert.Equal(EDirection.Right, Player.Animator.LookDirection);

        // Holding x with left runs from (5,3) to (2,3), three tiles in 9 frames.
        Hold(9, "x", "left");
        Assert.Equal(new Vector2Int(2, 3), PlayerAt);
    }

    [Fact]
    public void SideLocksOnEitherTileAndResidentsBlockAStepButTurnTheLeader()
    {
        // Up moves to y+1 in these tests: left is blocked by the lock on the leader's own tile, up
        // by the down-side lock on (3,4), and down by the crate at (3,2).
        TileAt(3, 3).SideLocked = ESideLocking.Left;
        TileAt(3, 4).SideLocked = ESideLocking.Down;
        Event(Map, 3, 2, "Crate", Page(EEventTrigger.ActionButton)).EventPages[0].EventActor =
            Npc(Setup, "Crate", typeof(GridBehaviour), EEntityInteraction.Static);
        Play();

        // Each blocked press leaves the leader at (3,3) but turns it, so the last press leaves it
        // facing down.
        foreach (string key in new[] { "left", "up", "down" })
        {
            Press(key);
            Assert.Equal(new Vector2Int(3, 3), PlayerAt);
        }
        Assert.Equal(EDirection.Down, Player.Animator.LookDirection);
        Press("right");
        Assert.Equal(new Vector2Int(4, 3), PlayerAt);
    }

    [Fact]
    public void ActionButtonMakesTheResidentFaceThePlayerUntilItsEventEnds()
    {
        ActorData guard = Npc(Setup, "Guard", typeof(GridBehaviour), EEntityInteraction.Look);
        EventPage page = Page(EEventTrigger.ActionButton, Wait(1, 1f));
        page.EventActor = guard;
        page.ActorDirection = EDirection.Up;
        Event(Map, 4, 3, "Guard", page);
        EventPage count = Page(EEventTrigger.ActionButton, AddCount(1));
        count.EventActor = Npc(Setup, "Farmer", typeof(GridBehaviour), EEntityInteraction.Look);
        Event(Map, 3, 2, "Farmer", count);
        Play();
        GridBehaviour npc = LoadedTile(4, 3).Resident;
        Assert.Equal(EDirection.Up, npc.Animator.LookDirection);

        // A makes the guard at (4,3), right of the leader, turn left toward it and hold still
        // while the 1-second wait runs.
        Press("a");
        Assert.True(Manager<ActionEventManager>().IsEventRunning);
        Assert.Equal(EDirection.Left, npc.Animator.LookDirection);
        Assert.True(npc.Agent.IsHold);
        // Once the wait is over, the guard goes back to the page's facing, up, and is let go.
        Host.Run(40);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
        Assert.Equal(EDirection.Up, npc.Animator.LookDirection);
        Assert.False(npc.Agent.IsHold);

        // Down turns the leader toward the farmer at (3,2); its page only adds 1, so it ends at
        // once and does not leave the farmer held.
        Press("down");
        Press("a");
        Assert.Equal(1, Count);
        Assert.False(LoadedTile(3, 2).Resident.Agent.IsHold);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
    }

    [Fact]
    public void StepAndTouchPagesFireOnTheTilesTheyCover()
    {
        // The path covers tiles upward from (4,2), and the door adds 2 when touched.
        EventContainer path = Event(Map, 4, 2, "Path", Page(EEventTrigger.PlayerStep, AddCount(1)));
        Set(path, "m_affectQuantity", 2);
        Set(path, "m_affectDirection", EDirection.Up);
        Event(Map, 6, 4, "Door", Page(EEventTrigger.EventTouch, AddCount(1), AddCount(2)));
        Play();

        // (4,3) is on the path: Count 1. (4,4) is too: 2. Right from (5,4) touches the door at
        // (6,4): 4. (5,5) is on neither: still 4.
        Press("right");
        Assert.Equal(1, Count);
        Press("up");
        Assert.Equal(2, Count);
        Press("right");
        Assert.Equal(4, Count);
        Press("up");
        Assert.Equal(4, Count);
    }

    [Fact]
    public void TheAlertShowsOnlyWithinItsDetectionDistance()
    {
        EventPage page = Page(EEventTrigger.ActionButton);
        page.ShowAlert = true;
        page.DetectionDistance = 64f;
        Event(Map, 5, 3, "Watcher", page);
        Play();
        GridAlert alert = LoadedTile(5, 3).ActionEvent.CurrentAlert;

        // The watcher's alert is hidden at (3,4), shown with the ShowAlert trigger at (4,4), and
        // hidden again at (4,5), showing that the 64 distance is checked on each move.
        Press("up");
        Assert.False(alert.gameObject.activeSelf);
        Press("right");
        Assert.True(alert.gameObject.activeSelf);
        Assert.Contains("ShowAlert", alert.GetComponent<Animator>().Triggers);
        Press("up");
        Assert.False(alert.gameObject.activeSelf);
    }

    [Fact]
    public void PushingARockMovesItAndTheLeaderThenRunsItsEventAndABlockedPushRunsItToo()
    {
        EventPage page = Page(EEventTrigger.ActionButton, AddCount(1));
        page.EventActor = Npc(Setup, "Rock", typeof(RockBehaviour), EEntityInteraction.Static);
        Event(Map, 4, 3, "Rock", page);
        TileAt(7, 3).Walkable = false;
        Play();
        GridBehaviour rock = LoadedTile(4, 3).Resident;

        // Holding A at the rock shows the push animation within 3 frames.
        Host.Press("a", true);
        Host.Run(3);
        Assert.Equal(EStates.PushingRocks, Player.Animator.CurrentAnim);
        Host.Press("a", false);
        Host.Run(20);
        // The push moves the rock one tile and the leader into the rock's old tile, then the
        // rock's page runs: Count 1.
        Assert.Equal(new Vector2Int(5, 3), rock.Agent.CurrentTile.GridPosition);
        Assert.Equal(new Vector2Int(4, 3), PlayerAt);
        Assert.Equal(EStates.Idle, Player.Animator.CurrentAnim);
        Assert.Equal(1, Count);

        // Second push: rock at (6,3), leader at (5,3), Count 2.
        Press("a");
        Host.Run(20);
        Assert.Equal(new Vector2Int(6, 3), rock.Agent.CurrentTile.GridPosition);
        Assert.Equal(new Vector2Int(5, 3), PlayerAt);
        Assert.Equal(2, Count);

        // The wall at (7,3) blocks the third push, so nothing moves, yet the page still runs:
        // Count 3.
        Press("a");
        Assert.Equal(new Vector2Int(6, 3), rock.Agent.CurrentTile.GridPosition);
        Assert.Equal(new Vector2Int(5, 3), PlayerAt);
        Assert.Equal(3, Count);
    }

    [Fact]
    public void LoadLevelFadesToTheTargetTileAndPlaysItsMusic()
    {
        LocationData house = Setup.Location("L_House", "House", 5, 5);
        Set(house, "m_locationSection", LocationData.ELocationSection.TheCore);
        Setup.Levels["House"].GetComponent<TileMap>().LevelMusic = "HouseTheme";
        Event(Map, 4, 3, "Door", Page(EEventTrigger.ActionButton, Step<LoadLevel>(1, "m_levelToLoad", house, "m_xPos", 2, "m_yPos", 1,
            "m_actor", Setup.Actors[0], "m_actorDirection", EDirection.Up, "m_fadeInfo", FadeInfo.CreateDefault())));
        Play();

        // 200 frames cover the fade out, the load and the fade in.
        Press("a");
        Host.Run(200);
        Assert.Same(house, Manager<LevelManager>().CurrentLocationData);
        Assert.Equal(new Vector2Int(2, 1), PlayerAt);
        Assert.Equal(EDirection.Up, Player.Animator.LookDirection);
        // The load marks the house as visited and starts its level music on the music playlist
        // controller.
        Assert.Contains(GameUtils.VisitedLocations, x => x.Data == house);
        Assert.Equal("HouseTheme", DarkTonic.MasterAudio.PlaylistController.Instances.Find(c => c.name == "PlaylistControllerMusic").CurrentClip);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
    }

    [Fact]
    public void AnInstantLoadLandsAtOnceAndSaveVisitedLocationWaitsForItsSwitch()
    {
        LocationData house = Setup.Location("L_House", "House", 5, 5);
        LocationData cave = Setup.Location("L_Cave", "Cave", 5, 5);
        LocationData forest = Setup.Location("L_Forest", "Forest", 5, 5);
        // Cave waits for switch Map, which is never turned on; forest is saved twice.
        Event(Map, 4, 3, "Door", Page(EEventTrigger.ActionButton,
            Step<SaveVisitedLocation>(1, "m_locationData", cave, "m_switchToEnableLocation", Asset<Switch>("Map")),
            Step<SaveVisitedLocation>(2, "m_locationData", forest),
            Step<SaveVisitedLocation>(3, "m_locationData", forest),
            Step<LoadLevel>(4, "m_levelToLoad", house, "m_xPos", 2, "m_yPos", 1, "m_actor", Setup.Actors[0], "m_preventFade", true)));
        Play();

        // With m_preventFade, the state is checked right after the press with no frames run, and
        // the house is already loaded.
        Press("a");
        Assert.Same(house, Manager<LevelManager>().CurrentLocationData);
        Assert.Equal(new Vector2Int(2, 1), PlayerAt);
        // Cave is skipped while its switch is off, the twice-saved forest appears once, and the
        // house is not recorded here.
        Assert.DoesNotContain(GameUtils.VisitedLocations, x => x.Data == cave);
        Assert.Single(GameUtils.VisitedLocations, x => x.Data == forest);
        Assert.DoesNotContain(GameUtils.VisitedLocations, x => x.Data == house);
    }

    [Fact]
    public void AGuardLoopsItsPatrolScript()
    {
        // Two steps right, a short wait, two steps left.
        Guard(5, 5, Script("Patrol", Step<AIMoveStepEntity>(1, "m_steps", 2, "m_direction", EDirection.Right), Step<AIEntityWaitAction>(2, "m_totalTime", 0.5f),
            Step<AIMoveStepEntity>(3, "m_steps", 2, "m_direction", EDirection.Left)));
        Play();

        // Over 250 frames the x sequence 5,6,7,6,5,6,7 shows the script started again after its
        // last step, and y stays at 5.
        List<Vector2Int> tiles = Track(LoadedTile(5, 5).ActionEvent.CurrentActor.GridBehaviourInstance, 250);
        Assert.Contains("5,6,7,6,5,6,7", string.Join(",", tiles.ConvertAll(x => x.x)));
        Assert.All(tiles, x => Assert.Equal(5, x.y));
    }

    [Fact]
    public void AGuardHeldByATalkPausesItsScriptUntilTheTalkEnds()
    {
        // The script waits 2 seconds, walks two tiles right and then waits 100 seconds; talking to
        // the guard holds it for 3 seconds.
        Guard(4, 3, Script("Patrol", Step<AIEntityWaitAction>(1, "m_totalTime", 2f),
            Step<AIMoveStepEntity>(2, "m_steps", 2, "m_direction", EDirection.Right), Wait(3, 100f)), Wait(1, 3f));
        Play();
        GridBehaviour npc = LoadedTile(4, 3).Resident;

        // While held, the script does not move the guard: after 60 frames it is still at (4,3),
        // facing left toward the leader.
        Press("a");
        Host.Run(60);
        Assert.Equal(new Vector2Int(4, 3), npc.Agent.CurrentTile.GridPosition);
        Assert.Equal(EDirection.Left, npc.Animator.LookDirection);
        // Once the talk ends, the script goes on and the guard walks two tiles to (6,3).
        Host.Run(120);
        Assert.Equal(new Vector2Int(6, 3), npc.Agent.CurrentTile.GridPosition);
    }

    [Fact]
    public void APathMoveGoesAroundAWall()
    {
        Guard(5, 5, Script("Walk", Wait(1, 6f), Step<AIMovePathEventEntity>(2, "m_posX", 7, "m_posY", 5), Wait(3, 100f)));
        // Walls at (6,4), (6,5) and (6,6) stand between (5,5) and the target (7,5).
        for (int y = 4; y <= 6; y++)
        {
            TileAt(6, y).Walkable = false;
        }
        Play();

        // Seven entries: the start plus six steps ending at (7,5), the least a route around a
        // three-tile wall takes, for example through (5,6), (5,7), (6,7), (7,7) and (7,6).
        List<Vector2Int> tiles = Track(LoadedTile(5, 5).Resident, 250);
        Assert.Equal(7, tiles.Count);
        Assert.Equal(new Vector2Int(7, 5), tiles[6]);
        Assert.DoesNotContain(tiles, x => x.x == 6 && x.y >= 4 && x.y <= 6);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RunAndHideSwitchesTheGuardToItsHideScript(bool patrols)
    {
        ActorData guard = Guard(5, 5, patrols ? Script("Patrol", Step<AIMoveStepEntity>(1, "m_steps", 1, "m_direction", EDirection.Right),
            Step<AIMoveStepEntity>(2, "m_steps", 1, "m_direction", EDirection.Left)) : null);
        guard.AIRunAndHideActionContainer = Script("Hide", Step<AIMoveStepEntity>(1, "m_steps", 2, "m_direction", EDirection.Up));
        Play();
        GridBehaviour npc = LoadedTile(5, 5).ActionEvent.CurrentActor.GridBehaviourInstance;

        // Whether it was patrolling or had no script, RunAndHide switches to the Hide script; its
        // repeats move the guard two rows at a time from y 5 to 7 to 9, the top row of the 10-high
        // map.
        npc.EntityAI.RunAndHide();
        Host.Run(150);
        Assert.Equal(9, npc.Agent.CurrentTile.GridPosition.y);
    }

    [Fact]
    public void RunAndHideStopsTheActorThatTheGuardsPathStepWalks()
    {
        EventPage page = Page(EEventTrigger.ActionButton);
        page.EventActor = Npc(Setup, "Farmer", typeof(GridBehaviour), EEntityInteraction.Look);
        Event(Map, 1, 7, "Farmer", page);
        // The guard's script walks another actor, the farmer, slowly toward (8,7).
        ActorData guard = Guard(5, 5, Script("Lead", Step<MovePathEventEntity>(1, "m_gridVisualizableData", page.EventActor, "m_posX", 8, "m_posY", 7,
            "m_speed", EntityAgent.ESpeed.Slow, "m_finalDirection", EDirection.Invalid), Wait(2, 100f)));
        guard.AIRunAndHideActionContainer = Script("Hide", Wait(1, 100f));
        Play();
        GridBehaviour farmer = LoadedTile(1, 7).ActionEvent.CurrentActor.GridBehaviourInstance;
        // Right after Play the farmer is already walking.
        Assert.True(farmer.Agent.IsMoving);

        // RunAndHide stops the farmer's walk partway: it ends still, with x between 1 and 5, short
        // of 8.
        LoadedTile(5, 5).Resident.EntityAI.RunAndHide();
        Host.Run(150);
        Assert.False(farmer.Agent.IsMoving);
        Assert.InRange(farmer.Agent.CurrentTile.GridPosition.x, 1, 5);
    }

    [Fact]
    public void AGuardPlaysItsAnimationAgainOnEachLoop()
    {
        ActorData guard = Guard(5, 5, Script("Bow", Step<AIAnimateEntity>(1, "m_animation", EStates.InteractionIn), Step<AIEntityWaitAction>(2, "m_totalTime", 0.5f)));
        SimpleAnimation bow = guard.CostumeData.GridBehaviourPrefab.GetComponent<EntityAnimator>().SimpleAnimations.Find(x => x.m_animationName == EStates.InteractionIn);
        // A second sprite frame, each shown for 1 second, lets the shown frame index tell a
        // restart apart from a held frame.
        bow.m_frames.Add(new Sprite());
        bow.m_frameDuration = 1f;
        Play();
        SpriteRenderer sprite = LoadedTile(5, 5).Resident.Animator.SpriteRendererComponent;

        // Records each change of the shown frame index; 0,1,0,1 shows the animation started again
        // from frame 0 on a later run of the script.
        var frames = new List<int>();
        for (int i = 0; i < 240; i++)
        {
            Host.Run(1);
            int frame = bow.m_frames.IndexOf(sprite.sprite);
            if (frames.Count == 0 || frames[frames.Count - 1] != frame)
            {
                frames.Add(frame);
            }
        }
        Assert.Contains("0,1,0,1", string.Join(",", frames));
    }

    [Fact]
    public void AnAnimatedResidentStillEndsItsInteractionWhenTheTalkEndsDuringItsIntro()
    {
        ActorData dancer = Npc(Setup, "Dancer", typeof(GridBehaviour), EEntityInteraction.Animate);
        // A 1-second intro frame outlasts the 0.1-second wait, so the talk ends while the intro is
        // still playing.
        dancer.CostumeData.GridBehaviourPrefab.GetComponent<EntityAnimator>().SimpleAnimations.Find(x => x.m_animationName == EStates.InteractionIn).m_frameDuration = 1f;
        EventPage page = Page(EEventTrigger.ActionButton, Wait(1, 0.1f));
        page.EventActor = dancer;
        Event(Map, 4, 3, "Dancer", page);
        Play();
        GridBehaviour npc = LoadedTile(4, 3).Resident;

        // After 60 frames the event is over, the dancer is released, and it is back to Idle.
        Press("a");
        Host.Run(60);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
        Assert.False(npc.Agent.IsHold);
        Assert.Equal(EStates.Idle, npc.Animator.CurrentAnim);
    }

    [Fact]
    public void ALeaderTeleportedOntoAResidentLeavesItItsTile()
    {
        EventPage page = Page(EEventTrigger.ActionButton);
        page.EventActor = Npc(Setup, "Guard", typeof(GridBehaviour), EEntityInteraction.Look);
        Event(Map, 6, 6, "Guard", page);
        // Stepping on (4,3) teleports the leader onto the guard's tile.
        Event(Map, 4, 3, "Portal", Page(EEventTrigger.PlayerStep, Step<TeleportCharacter>(1, "m_positionX", 6, "m_positionY", 6, "m_direction", EDirection.Up)));
        Play();
        GridBehaviour guard = LoadedTile(6, 6).Resident;

        // The leader lands on (6,6), and (4,3) is left with no resident.
        Press("right");
        Assert.Equal(new Vector2Int(6, 6), PlayerAt);
        Assert.Null(LoadedTile(4, 3).Resident);
        // Up moves to (6,7); down back to (6,6) is refused because the guard still holds that
        // tile.
        Press("up");
        Press("down");
        Assert.Equal(new Vector2Int(6, 7), PlayerAt);
        Assert.Same(guard, LoadedTile(6, 6).Resident);
    }
}
