/*
 * These tests play sniper mode from the overworld and read its result from switches. Launch builds
 * a sniper level with the given drone tiles, puts a LaunchSniperMode step at (4, 3), starts a new
 * game, walks onto that tile and waits 60 frames for the switch into sniper state. Outcome reads
 * the switch named after a result, and Agent finds the scene's SniperAgent, so both are only
 * meaningful after Launch.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Sniper mode, started as a player meets it: a step on the first map runs LaunchSniperMode, and
/// the sniper level's Autorun RunSniperMode turns on the switch named after its outcome.
/// </summary>
public class SniperTests : GameTest
{
    /// <summary>
    /// Drones on the sniper level; the agent starts at (5, 5).
    /// </summary>
    private void Launch(int bullets, bool timeEnabled, float seconds, bool ai, params Vector2Int[] drones)
    {
        // The ai flag is passed to the level builder; only the hearing test sets it.
        LocationData level = SceneBuilder.SniperLevel(Setup, ai, drones);
        // The target count is set to the number of drones, so hitting every drone is what ends
        // with ActorsKilled.
        SceneBuilder.SniperStepEvent(Setup, new Vector2Int(4, 3), SceneBuilder.Asset<LaunchSniperMode>("Launch", "m_location", level,
            "m_posX", 5, "m_posY", 5, "m_bulletQuantity", bullets, "m_targetQuantity", drones.Length, "m_timeEnabled", timeEnabled,
            "m_timeInSeconds", seconds, "m_fadeInfo", FadeInfo.CreateDefault()));
        NewGame();
        // Two "right" presses bring the leader onto the step at (4, 3).
        Press("right", "right");
        Host.Run(60);
    }

    private static bool Outcome(string name)
    {
        return GameUtils.EventData.GetSwitchValue(name);
    }

    private static SniperAgent Agent
    {
        get { return Object.FindObjectOfType<SniperAgent>(); }
    }

    [Fact]
    public void ShootingBothDronesEndsWithActorsKilled()
    {
        // The first drone is at the agent's start, (5, 5), so the first shot hits; holding "right"
        // for 30 frames moves the aim to (6, 5) for the second shot.
        Launch(3, true, 60f, false, new Vector2Int(5, 5), new Vector2Int(6, 5));
        Assert.Equal(GameStateManager.EGameState.SniperState, Manager<GameStateManager>().CurrentStateType);
        Assert.Contains("views: SniperMenu", Host.Screen());
        Press("a");
        Host.Run(60);
        Host.Press("right", true);
        Host.Run(30);
        Host.Press("right", false);
        Press("a");
        Host.Run(60);
        Assert.True(Outcome("ActorsKilled"));
    }

    [Fact]
    public void ShotsAtAFallenDroneDoNotCountAndEndWithOutOfBullets()
    {
        // Only (5, 5) is under the aim, so all three shots hit the same drone; after two shots one
        // bullet is left and no result is set yet.
        Launch(3, true, 60f, false, new Vector2Int(5, 5), new Vector2Int(8, 8));
        Press("a");
        Host.Run(60);
        Press("a");
        Host.Run(60);
        Assert.False(Outcome("OutOfBullets"));
        Press("a");
        Host.Run(60);
        // The third shot uses the last bullet, and since the drone at (8, 8) still stands, the
        // result is OutOfBullets rather than ActorsKilled.
        Assert.True(Outcome("OutOfBullets"));
        Assert.False(Outcome("ActorsKilled"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheTimerRunsOutOnlyWhenEnabled(bool timeEnabled)
    {
        Launch(3, timeEnabled, 3f, false, new Vector2Int(8, 8));
        Assert.False(Outcome("OutOfTime"));
        // 120 frames are enough to run out a 3-second timer when it is enabled, and when it is
        // off, no time runs out and no zero clock is shown.
        Host.Run(120);
        Assert.Equal(timeEnabled, Outcome("OutOfTime"));
        Assert.Equal(timeEnabled, Host.Screen().Contains("RemainingTime: 00:00"));
    }

    [Fact]
    public void AMissSendsOnlyDronesWithinHearingRangeToHide()
    {
        // Drone0 at (5, 6) is next to the aim at (5, 5) and Drone1 at (9, 9) is far off, and a
        // shot at the empty (5, 5) is a miss.
        Launch(3, true, 60f, true, new Vector2Int(5, 6), new Vector2Int(9, 9));
        var hiding = new System.Collections.Generic.List<string>();
        foreach (Any any in Manager<EntityManager>().GetAnyInstances())
        {
            // The handlers are added before the shot so that every hide call made by the miss is
            // recorded.
            any.GridBehaviourInstance.EntityAI.OnRunAndHideActivated += () => hiding.Add(any.ID);
        }
        Press("a");
        Assert.Equal(new[] { "Drone0" }, hiding);
    }

    [Fact]
    public void TheAimSwaysAndTheAgentMovesDiagonallyAndStaysInsideTheBounds()
    {
        Launch(3, true, 60f, false, new Vector2Int(8, 8));
        Vector3 start = Agent.transform.position;
        Host.Press("right", true);
        Host.Press("up", true);
        Host.Run(30);
        Host.Press("up", false);
        Vector3 diagonal = Agent.transform.position - start;
        Assert.True(diagonal.y > 0f);
        // Holding both keys is expected to move the agent equally along x and y.
        Assert.Equal(diagonal.x, diagonal.y, 3);
        Host.Run(200);
        Host.Press("right", false);
        // After 200 more frames of "right", x must be held between 300 and 320 while y stays where
        // the diagonal left it.
        Assert.InRange(Agent.transform.position.x, 300f, 320f);
        Assert.Equal(start.y + diagonal.y, Agent.transform.position.y);
        // A non-zero camera pivot offset is the sway of the aim.
        Assert.NotEqual(Vector3.zero, Agent.CameraPivot.localPosition);
    }
}
