/*
 * Each test places events on Map, changes the shared Setup, starts a new game, then triggers an
 * event and checks what its steps left behind. The steps are built in order as Step<T>(id, field
 * pairs). A trailing Add step raises the Count variable, read back with Value, so a test can tell
 * whether the event got past its earlier steps. Frames are advanced through Trigger's frames
 * argument or Host.Run, and the assertions read the party, the map tiles, the camera, the audio
 * log and the screen text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneBuilder;

/// <summary>
/// The event steps of jobs 17 to 20, each job one small event whose steps run in order.
/// </summary>
public class EventStepTests : EventTest
{
    /// <summary>
    /// GetOrCreateActor returns the game's actor for that Setup entry, creating it if needed.
    /// </summary>
    private Actor ActorOf(int index)
    {
        return Manager<EntityManager>().GetOrCreateActor(Setup.Actors[index]);
    }

    [Fact]
    public void InventoryPartyAndStatStepsChangeTheParty()
    {
        ItemData potion = Setup.Items[0];
        ActorData rourke = Setup.Actors[0], ivan = Setup.Actors[1];
        CostumeData coat = Setup.Costumes[1];
        Event(Map, 4, 3, "Camp", Page(EEventTrigger.ActionButton,
            Step<ModifyActorStat>(1, "m_actorData", ivan, "m_hp", -6),
            Step<AddInventoryItemAction>(2, "m_inventoryItemGroup", new List<InventoryItemGroup> { Value<InventoryItemGroup>("m_item", potion, "m_quantity", 3) }),
            Step<RemoveInventoryItemAction>(3, "m_inventoryItemGroup", new List<InventoryItemGroup> { Value<InventoryItemGroup>("m_item", potion, "m_quantity", 1) }),
            Step<PartyMembersAction>(4, "m_actorsToAdd", new List<ActorData>(), "m_actorsToRemove", new List<ActorData>(),
                "m_actorsToModifySetActive", new List<ActorData> { ivan }, "m_setActive", false),
            Step<SetActorLevelAction>(5, "m_target", rourke, "m_level", 3),
            Step<ModifyActorStat>(6, "m_actorData", rourke, "m_hp", -4, "m_overrideMoraleValue", true, "m_morale", 20),
            Step<FillStatAction>(7, "m_target", ivan, "m_statID", "morale"),
            Step<SetNotIncludedInBattleAction>(8, "m_targetActor", ivan),
            Step<ChangeEntityCostume>(9, "m_actorData", rourke, "m_costume", coat),
            Step<ModifyControlledActor>(10, "m_targetActor", rourke)));
        NewGame();

        Assert.True(Trigger());
        // Step 2 adds 3 potions and step 3 removes 1, so the expected 3 includes whatever the new
        // game already held.
        Assert.Equal(3, GameUtils.Inventory.GetAmount(potion));
        // Step 4 deactivates Ivan without removing him, which leaves a single active member.
        Assert.Equal(1, GameUtils.PartyMembers.ActivesCount);
        Assert.Equal(3, ActorOf(0).CurrentLevel);
        // With the morale override, step 6 sets morale to exactly 20 while lowering HP by 4.
        Assert.Equal(20, ActorOf(0).PersistentStats.CurrentMorale);
        Assert.Equal(ActorOf(1).PersistentStats.GetMaxHP() - 6, ActorOf(1).PersistentStats.CurrentHP);
        // Step 7 fills Ivan's morale to its maximum.
        Assert.Equal(ActorOf(1).PersistentStats.GetMaxMorale(), ActorOf(1).PersistentStats.CurrentMorale);
        Assert.True(ActorOf(1).NotIncludeInBattle);
        Assert.Equal(coat, ActorOf(0).CostumeData);
        Assert.Equal("Rourke", Manager<EntityManager>().PlayerActor.ID);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
    }

    [Fact]
    public void MovingStepsWalkTeleportAndTurnActors()
    {
        ActorData guard = Setup.Actor("Guard", 5, 10);
        Setup.Actors.Add(guard);
        // Tile (6, 3) is blocked before the map loads, so the walk from (6, 2) to (6, 5) must go
        // around it. Step 6 later unblocks it, which the assertion further down checks.
        Map.GetComponent<TileMap>().m_grid[6].Rows[3].Walkable = false;
        Event(Map, 4, 3, "Patrol", Page(EEventTrigger.ActionButton,
            Step<CreateActorAction>(1, "m_actorData", guard, "m_positionX", 6, "m_positionY", 2, "m_direction", EDirection.Down),
            Step<MovePathEventEntity>(2, "m_gridVisualizableData", guard, "m_posX", 6, "m_posY", 5, "m_finalDirection", EDirection.Left),
            Step<MoveStepEventEntity>(3, "m_entityData", guard, "m_steps", 2, "m_direction", EDirection.Left),
            Step<CreateDestroyChildEntityObj>(4, "m_actorData", guard, "m_prefab", Prefab("Hat")),
            Step<SetTileWalkable>(5, "m_walkable", false),
            Step<UnlockTileAtPosAction>(6, "m_posX", 6, "m_posY", 3, "m_walkable", true),
            Step<TeleportCharacter>(7, "m_positionX", 2, "m_positionY", 2, "m_direction", EDirection.Down),
            Step<TeleportActor>(8, "m_actor", guard, "m_positionX", 7, "m_positionY", 2),
            Step<MoveActorToPlayer>(9, "m_actorData", guard),
            Step<RotateEntity>(10, "m_gridVisualizableData", guard, "m_direction", EDirection.Up)));
        NewGame();

        Assert.True(Trigger(frames: 200));
        GridBehaviour guardEntity = Manager<EntityManager>().GetOrCreateActor(guard).GridBehaviourInstance;
        // Trace: the guard is created at (6, 2), walks to (6, 5), steps left to (4, 5), and is
        // teleported to (7, 2). The player is teleported to (2, 2), so the guard is sent to (3,
        // 2), beside the player.
        Assert.Equal(new Vector2Int(3, 2), guardEntity.Agent.CurrentTile.GridPosition);
        Assert.NotNull(guardEntity.transform.Find("Hat"));
        Assert.Contains("Rourke at (2, 2)", Host.Screen());
        TileMap map = Manager<LevelManager>().CurrentTileMap;
        // Step 5 gives no position, yet (4, 3), the tile this event stands on, ends up blocked.
        Assert.False(map.m_grid[4].Rows[3].Walkable);
        Assert.True(map.m_grid[6].Rows[3].Walkable);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
    }

    [Fact]
    public void ALeaderInTheFirstColumnIsPlacedAndAnActorOfThatColumnSentBesideHimStays()
    {
        ActorData guard = Setup.Actor("Guard", 5, 10);
        Setup.Actors.Add(guard);
        // Puts the player in column 0, which the screen check below confirms as (0, 3).
        Setup.SpawnX = 0;
        Event(Map, 4, 3, "Call", Page(EEventTrigger.ActionButton,
            Step<CreateActorAction>(1, "m_actorData", guard, "m_positionX", 0, "m_positionY", 6, "m_direction", EDirection.Down),
            Step<MoveActorToPlayer>(2, "m_actorData", guard),
            Add(3, Count, 1)));
        NewGame();

        Assert.Contains("Rourke at (0, 3)", Host.Screen());
        Assert.True(Trigger());
        Assert.Equal(1, Value("Count"));
        // Even with the player in column 0, the event reaches its Add step. The guard, the third
        // actor in Setup, stays on its creation tile (0, 6).
        Assert.Equal(new Vector2Int(0, 6), ActorOf(2).GridBehaviourInstance.Agent.CurrentTile.GridPosition);
    }

    [Fact]
    public void AGuardStoppedMidStepWalksItsWholePatrolWhenTheMapLoadsAgain()
    {
        ActorData guard = Npc(Setup, "Guard", typeof(GridBehaviour), EEntityInteraction.Look);
        // The patrol goes two tiles right, then two tiles left.
        guard.AIActionContainer = Script("Patrol", Step<AIMoveStepEntity>(1, "m_steps", 2, "m_direction", EDirection.Right),
            Step<AIMoveStepEntity>(2, "m_steps", 2, "m_direction", EDirection.Left));
        EventPage post = Page(EEventTrigger.ActionButton);
        post.EventActor = guard;
        post.EntityBehaviour = EEntityBehaviour.AI;
        Event(Map, 5, 5, "Post", post);
        // The door reloads the same level at (3, 3) without a fade.
        Event(Map, 4, 3, "Door", Page(EEventTrigger.ActionButton, Step<LoadLevel>(1, "m_levelToLoad", Setup.FirstLevel,
            "m_xPos", 3, "m_yPos", 3, "m_actor", Setup.Actors[0], "m_preventFade", true)));
        NewGame();
        // Starts the guard's AI and runs 30 frames so the guard is part-way through its patrol.
        Manager<LevelManager>().CurrentTileMap.m_grid[5].Rows[5].ActionEvent.CurrentActor.GridBehaviourInstance.EntityAI.RunAndHide();
        Host.Run(30);

        Trigger(frames: 1);
        // The guard is read again after the reload, from the event at (5, 5).
        GridBehaviour npc = Manager<LevelManager>().CurrentTileMap.m_grid[5].Rows[5].ActionEvent.CurrentActor.GridBehaviourInstance;
        var columns = new List<int>();
        // Records the guard's column each time it changes, over 200 frames.
        for (int i = 0; i < 200; i++)
        {
            Host.Run(1);
            if (columns.Count == 0 || columns[columns.Count - 1] != npc.Agent.CurrentTile.GridPosition.x)
            {
                columns.Add(npc.Agent.CurrentTile.GridPosition.x);
            }
        }
        // Starting from column 5, a full patrol visits 6, 7, 6 and then 5.
        Assert.Contains("6,7,6,5", string.Join(",", columns));
    }

    [Fact]
    public void CameraStepsPanShakeFlashAndFollow()
    {
        ActorData rourke = Setup.Actors[0];
        Event(Map, 4, 3, "View", Page(EEventTrigger.ActionButton,
            Step<MoveCameraTileAction>(1, "m_targetTile", new Vector2Int(8, 8), "m_cameraFocusTime", 1, "m_delayUntilBack", 0.5f),
            Step<CameraShakeAction>(2, "m_blockUntilFinish", true, "m_duration", 0.5f),
            Step<CameraFlashAction>(3, "m_flashDuration", 0.2f, "m_fadeDuration", 0.2f),
            Step<CameraFocusEntity>(4, "m_gridVisualizableData", rourke, "m_cameraFocusTime", 1),
            Step<CameraFollowEntity>(5, "m_target", rourke, "m_cameraFocusTime", 1),
            Step<CameraTeleportAction>(6, "m_target", rourke),
            Step<CameraTeleportAction>(7, "m_target", Setup.Actors[1]), // Ivan is not on the map
            Step<CameraTeleportTileAction>(8, "m_targetTile", new Vector2Int(8, 8))));
        NewGame();

        // After 60 frames the camera steps are still running, but they must finish within the next
        // 600.
        Assert.True(Trigger(frames: 60));
        Assert.True(Manager<ActionEventManager>().IsEventRunning);
        Host.Run(600);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
        Vector2 tile = Manager<LevelManager>().CurrentTileMap.m_grid[8].Rows[8].WorldPosition;
        Vector3 camera = Manager<CameraManager>().WorldCamera.transform.position;
        // The last step teleports the camera to tile (8, 8), so the camera's x and y must equal
        // that tile's world position.
        Assert.Equal(tile, new Vector2(camera.x, camera.y));
        // When the event ends, no camera targets may remain.
        Assert.Empty(Manager<CameraManager>().WorldCamera.CameraTargets);
    }

    [Fact]
    public void TwoFlashStepsRunASecondTimeEachWaitForTheirFlash()
    {
        Event(Map, 4, 3, "Lightning", Page(EEventTrigger.ActionButton,
            Step<CameraFlashAction>(1, "m_flashDuration", 0.2f, "m_fadeDuration", 0.2f),
            Step<CameraFlashAction>(2, "m_flashDuration", 0.2f, "m_fadeDuration", 0.2f),
            Add(3, Count, 1)));
        NewGame();

        // The first run gets 40 frames and reaches the Add step.
        Assert.True(Trigger(frames: 40));
        Assert.Equal(1, Value("Count"));
        // On the second run, 16 frames are not enough for both flashes. Twenty more frames, 36 in
        // all, let it reach the Add step.
        Assert.True(Trigger(frames: 16));
        Assert.Equal(1, Value("Count"));
        Host.Run(20);
        Assert.Equal(2, Value("Count"));
    }

    [Fact]
    public void AFadeStepWaitsItsDelayOnEachFrame()
    {
        Event(Map, 4, 3, "Dusk", Page(EEventTrigger.ActionButton,
            Step<FadeAction>(1, "m_mode", TransitionsManager.ETransitionMode.Out, "m_delayPerFrame", 0.1f), Add(2, Count, 1)));
        NewGame();
        // Lets the new game's own fade finish before this event's fade is requested.
        Host.Run(60);

        Trigger(frames: 60);
        // After 60 frames the fade, which waits its delay on each frame, has not ended. After 90
        // more it has.
        Assert.Equal(0, Value("Count"));
        Host.Run(90);
        Assert.Equal(1, Value("Count"));
    }

    [Fact]
    public void ScreenAudioAndTimingStepsRunAndFinish()
    {
        Event(Map, 4, 3, "Storm", Page(EEventTrigger.ActionButton,
            Step<FadeAction>(1, "m_mode", TransitionsManager.ETransitionMode.Out),
            Step<WaitAction>(2, "m_totalTime", 1f),
            Step<FadeAction>(3, "m_mode", TransitionsManager.ETransitionMode.In, "m_classicFade", false, "m_transitionPattern", TransitionsManager.EPatternType.Spiral),
            Step<MakeRainAction>(4, "m_rainIntensity", 0.6f, "m_rainHeightMultiplier", 2f),
            Step<ShowEmoteAction>(5, "m_target", Setup.Actors[0], "m_emoteID", "shock", "m_duration", 1f, "m_blockUntilFinish", true),
            Step<ManageAudioAction>(6, "m_soundKey", "Thunder"),
            Step<SetMoraleHudEnabled>(7, "m_enabled", true),
            Step<WaitForSecondsBlocking>(8, "m_waitTime", 1f)));
        NewGame();
        Host.Run(60); // until the new game's fade-in ends, as a fade asked for meanwhile is dropped
        DarkTonic.MasterAudio.MasterAudio.PlayedSounds.Clear();
        // Both pattern collections are emptied, so the spiral fade of step 3 finds no texture, yet
        // the event is still expected to finish.
        Set(Manager<TransitionsManager>(), "m_patternTextures", new List<TransitionTex>());
        Set(Manager<TransitionsManager>(), "m_patternTexturesDic", new Dictionary<TransitionsManager.EPatternType, Texture2D>());

        Assert.True(Trigger(frames: 90));
        Assert.True(Manager<ActionEventManager>().IsEventRunning);
        // The blocking emote is still shown after 90 frames and is gone by the end.
        Assert.NotNull(Object.FindObjectOfType<EmoteIcon>());
        Host.Run(300);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
        Assert.Null(Object.FindObjectOfType<EmoteIcon>());
        var rain = Object.FindObjectOfType<DigitalRuby.RainMaker.RainScript2D>();
        Assert.Equal(new[] { 0.6f, 2f }, new[] { rain.RainIntensity, rain.RainHeightMultiplier });
        // Since the log was cleared, exactly these two sounds must play, in this order.
        Assert.Equal(new[] { "UI_Alert", "Thunder" }, DarkTonic.MasterAudio.MasterAudio.PlayedSounds);
        Assert.Contains("MoraleHud", Host.Screen());
    }
}
