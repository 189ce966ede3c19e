/*
 * These tests run game services from event steps and check what they produce: quest variables and
 * analytics events, cinematic triggers, morale icons, level audio playlists, played time, and the
 * last-session record. Play adds an event named Door01 holding the given steps in front of the
 * leader, starts a new game, waits 40 frames, then presses "a" so the steps run before any
 * asserts. Playlist reads the current clip of a playlist controller found by its object name.
 * Analytics.SentEvents records sent events as key and parameter pairs.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;
using static SceneBuilder;

/// <summary>
/// Quests (job 35), cinematics (36), the morale HUD (37), audio (38) and analytics (39): the steps
/// run in an event named Door01 on the tile in front of the new game's leader.
/// </summary>
public class ServiceTests : GameTest
{
    private void Play(params BaseAction[] steps)
    {
        // The event is added before NewGame, as in the other tests, so it exists in the level that
        // gets loaded.
        Event(Setup.Levels["TestMap"], 4, 3, "Door01", Page(EEventTrigger.ActionButton, steps));
        NewGame();
        Host.Run(40);
        Press("a");
    }

    private static string Playlist(string name)
    {
        return PlaylistController.Instances.Find(x => x.name == name).CurrentClip;
    }

    [Fact]
    public void AnInstantStateChangeAskedDuringAFadeIsIgnoredAndTheFadedLoadEnds()
    {
        LocationData house = Setup.Location("L_House", "House", 5, 5);
        // The level load uses a default fade, so the instant change below is asked for while that
        // fade is still running.
        Play(Step<LoadLevel>(1, "m_levelToLoad", house, "m_xPos", 2, "m_yPos", 1, "m_actor", Setup.Actors[0], "m_fadeInfo", FadeInfo.CreateDefault()));
        Manager<GameStateManager>().ChangeStateInstant(GameStateManager.EGameState.WorldState);
        // 200 frames let the fade and the load finish; the expected result is the house, reached
        // with the event ended.
        Host.Run(200);
        Assert.Same(house, Manager<LevelManager>().CurrentLocationData);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
    }

    [Fact]
    public void QuestStepsMoveTheVariableShowThePopupAndSendTheEvents()
    {
        Variable q1 = Asset<Variable>("Q1");
        // The quest has three steps and is tracked through Q1.
        Setup.Quests.Add(Asset<QuestData>("FindIvan", "m_id", "FindIvan", "m_name", "Find Ivan", "m_variable", q1,
            "m_questLocation", Setup.FirstLevel, "m_steps", new List<QuestStep> { new QuestStep(), new QuestStep(), new QuestStep() }));
        Analytics.SentEvents.Clear();
        // Starting the quest and then setting its progress is expected to leave Q1 at 2, the last
        // of the three step indexes (0 to 2), and that counts as completed, as the popup title
        // shows.
        Play(Step<InitializeQuestAction>(1, "m_variable", q1), Step<SetQuestProgressAction>(2, "m_variable", q1));

        Assert.Equal(2, GameUtils.EventData.GetVariableValue("Q1"));
        Assert.Contains("m_titleText: Quest Completed - Find Ivan", Host.Screen());
        // Filtering on the "quest" prefix leaves out unrelated events such as game_start, and the
        // order must be started then completed.
        Assert.Equal(new[] { "quest_started", "quest_completed" },
            Analytics.SentEvents.Select(x => x.Key).Where(x => x.StartsWith("quest")));
        Assert.Equal("Find Ivan", Analytics.SentEvents.Last().Value["QuestName"]);
    }

    [Fact]
    public void CinematicShowsTakesTriggersAndEndsWhenItCallsFinish()
    {
        GameObject prefab = Prefab("Intro", typeof(Animator), typeof(Cinematic));
        CinematicElementData panel = Asset<CinematicElementData>("Panel");
        GameObject element = Child(prefab, "Panel", typeof(Animator), typeof(CinematicElement));
        // The panel's Animator gets a controller of its own before the cinematic is shown.
        element.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
        Set(element.GetComponent<CinematicElement>(), "m_cinematicElementData", panel);
        CinematicData intro = Asset<CinematicData>("IntroData", "m_cinematicPrefab", prefab.GetComponent<Cinematic>());
        // Step 3 waits for the cinematic, so step 4 cannot run until Finish is called.
        Play(Step<ShowCinematic>(1, "m_cinematicData", intro), Step<SetCinematicTrigger>(2, "m_trigger", "Next"),
            Step<WaitCinematicFinish>(3), Step<ShowCinematic>(4, "m_type", 1));

        Cinematic shown = Manager<CinematicsManager>().CurrentCinematic;
        // The element is addressed by the name of its element data, "Panel", not by its
        // GameObject.
        Manager<CinematicsManager>().SetCinematicElementTrigger("Panel", "Open");
        Assert.Equal("Next", shown.GetComponent<Animator>().LastTrigger);
        Assert.Equal("Open", shown.GetComponentInChildren<CinematicElement>().GetComponent<Animator>().LastTrigger);
        // The event is still running because step 3 is still waiting.
        Assert.True(Manager<ActionEventManager>().IsEventRunning);

        shown.FinishCinematic();
        Host.Run(5);
        Assert.False(Manager<ActionEventManager>().IsEventRunning);
        // The == check uses Unity's null test, which reports true once the cinematic object has
        // been destroyed.
        Assert.True(shown == null);
    }

    [Fact]
    public void MoraleHudShowsTheRangeIconOfEachActiveMemberAndFollowsChanges()
    {
        Play(Step<SetMoraleHudEnabled>(1, "m_enabled", true),
            Step<ModifyActorStat>(2, "m_actorData", Setup.Actors[1], "m_morale", -45));
        var icons = (List<MoraleIcon>)Get(Manager<UIManager>().GetView<MoraleView>(ViewType.MoraleHud), "m_iconReferences");

        Assert.Contains("views: MoraleHud", Host.Screen());
        Assert.Equal("Medium", ((Image)Get(icons[0], "m_moraleIcon")).sprite.name);
        Assert.Equal("Min", ((Image)Get(icons[1], "m_moraleIcon")).sprite.name);
        // There are two active members, so the third icon stays hidden.
        Assert.False(icons[2].gameObject.activeSelf);

        // Turning Ivan inactive hides icon 1, so that icon follows Ivan.
        GameUtils.PartyMembers.SetPartyMemberActive("Ivan", false);
        Assert.False(icons[1].gameObject.activeSelf);
    }

    [Fact]
    public void LevelMusicAndAmbiencePlayAndGameOverSilencesTheAmbience()
    {
        TileMap map = Setup.Levels["TestMap"].GetComponent<TileMap>();
        // The music and ambience names are set on the TileMap before Play, so they are in place
        // when the level loads.
        Set(map, "m_levelMusic", "BGM_Town");
        Set(map, "m_levelAmbience", "AMB_Wind");
        Play();
        Assert.Equal("BGM_Town", Playlist("PlaylistControllerMusic"));
        Assert.Equal("AMB_Wind", Playlist("PlaylistControllerAmbience"));

        // Showing the game over view alone is expected to swap the music and silence the ambience.
        Manager<UIManager>().ShowView(ViewType.GameOverMenu);
        Assert.Equal("BGM_Game_Over", Playlist("PlaylistControllerMusic"));
        Assert.Equal("Silence", Playlist("PlaylistControllerAmbience"));
        Assert.False(Manager<AudioEventManager>().IsPlayingAmbience);
    }

    [Fact]
    public void PlayedTimeCountsInSecondsAndQuittingStoresTheSessionThatTheNextStartSends()
    {
        // The wait step keeps Door01 as the running event while the frames pass.
        Play(Step<WaitAction>(1, "m_totalTime", 0.1f));
        Host.Run(300);
        Assert.InRange(Manager<TimeManager>().TotalPlayedTimeInSeconds, 10f, 15f);
        // Quitting is expected to store the name of the event that ran last under the last-session
        // key.
        Host.Command("quit");
        Assert.Equal("Door01", PlayerPrefs.GetString(AnalyticsManager.LastSessionEvent));

        Analytics.SentEvents.Clear();
        Boot();
        var info = Analytics.SentEvents.Find(x => x.Key == "last_session_info").Value;
        // The session sent at the next Boot carries a Duration of 0, the event Door01 and the
        // level L_Test.
        Assert.Equal(0, info["Duration"]);
        Assert.Equal("Door01", info["EventContainer"]);
        Assert.Equal("L_Test", info["Level"]);
    }
}
