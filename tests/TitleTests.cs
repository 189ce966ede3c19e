/*
 * These tests cover the title menu: boot, input held back until the fade ends, new game and new
 * chapter, settings that persist through PlayerPrefs, and exit. MixerValue reads a parameter from
 * the AudioEventManager's private mixer field. Hold keeps a key down for a number of frames,
 * releases it, and runs one more frame so the release is handled.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using Xunit;

public class TitleTests : GameTest
{
    private static float MixerValue(string parameter)
    {
        AudioMixer mixer = (AudioMixer)SceneBuilder.Get(AudioEventManager.Instance, "m_audioMixer");
        mixer.GetFloat(parameter, out float value);
        return value;
    }

    private void Hold(string key, int frames)
    {
        Host.Press(key, true);
        Host.Run(frames);
        Host.Press(key, false);
        Host.Run(1);
    }

    [Fact]
    public void BootFadesInTheTitleMenuAndSendsGameStart()
    {
        Boot();
        Assert.Contains("views: MainMenu, MainMenuOptions", Host.Screen());
        Assert.Contains("selected: NewGame", Host.Screen());
        Assert.Contains(Analytics.SentEvents, e => e.Key == "game_start");
    }

    [Fact]
    public void TheMenuIgnoresSubmitUntilTheFadeEnds()
    {
        // A Host is made directly, without Boot, so the title fade is still running when the first
        // "a" comes in and that press must be ignored.
        Host = new Host(Setup);
        Host.Command("a");
        Host.Run(60);
        Assert.Null(Manager<EntityManager>().PlayerActor);
        Host.Command("a");
        Host.Run(60);
        Assert.NotNull(Manager<EntityManager>().PlayerActor);
    }

    [Fact]
    public void NewGameLoadsTheFirstLevelWithTheParty()
    {
        NewGame();
        Actor player = Manager<EntityManager>().PlayerActor;
        Assert.Equal("Rourke", player.ID);
        // The leader starts at (3, 3), which is why the other tests find the tile in front of it
        // at (4, 3).
        Assert.Equal(new Vector2Int(3, 3), player.GridBehaviourInstance.Agent.CurrentTile.GridPosition);
        Assert.Equal("L_Test", GameUtils.SaveData.LocationID);
        Assert.Equal(2, GameUtils.PartyMembers.ActivesCount);
        Assert.Equal(1, GameUtils.Inventory.GetAmount(Setup.Items[0]));
        Host.Run(40);
        Vector3 camera = Manager<CameraManager>().WorldCamera.transform.position;
        // After 40 frames the camera's x and y match the leader's position.
        Assert.Equal(player.GridBehaviourInstance.transform.position, new Vector3(camera.x, camera.y, 0f));
    }

    [Theory]
    [InlineData(true, "GamePlay_Preset_Chapter2")]
    [InlineData(false, "L_Test")]
    public void PlayNewChapterLoadsThePresetOrFallsBackToTheFirstLevel(bool registered, string expected)
    {
        if (registered)
        {
            // Registering a location under the preset name makes new chapter load it; without it,
            // the first level L_Test is used.
            Setup.Location("GamePlay_Preset_Chapter2", "Ch2Map", 6, 6);
        }
        Boot();
        Press("down", "a");
        Host.Run(60);
        Assert.Equal(expected, GameUtils.SaveData.LocationID);
        Assert.Equal("Rourke", Manager<EntityManager>().PlayerActor.ID);
    }

    [Fact]
    public void SettingsChangeVolumeResolutionAndWindowModeAndQuitGameSavesAndReloadsTitle()
    {
        Boot();
        Press("down", "down", "down", "a");
        Assert.Contains("selected: SettingsBGMVolume", Host.Screen());
        // Holding "left" for 30 frames lowers the music setting to about 30 and puts the mixer
        // near -30.
        Hold("left", 30);
        Assert.InRange(MixerValue("MUSIC_VOLUME"), -31f, -29f);
        Press("down", "down", "a");
        Assert.Equal(1280, Screen.width);
        Press("down", "down", "down", "a");
        Assert.False(Screen.fullScreen);
        // This entry saves the settings and goes back to the title; afterwards the mixer still
        // reads about -30, so the stored settings are applied again.
        Press("down", "down", "down", "a");
        Host.Run(60);
        Assert.InRange(PlayerPrefs.GetFloat("settings-bgm-volume"), 29f, 31f);
        Assert.Equal(1280, PlayerPrefs.GetInt("settings-resolution-width"));
        Assert.Equal(0, PlayerPrefs.GetInt("settings-full-screen"));
        Assert.Contains("views: MainMenu, MainMenuOptions", Host.Screen());
        Assert.InRange(MixerValue("MUSIC_VOLUME"), -31f, -29f);
    }

    [Fact]
    public void ExitQuitsAndStoresTheLastSession()
    {
        Boot();
        // Exit is the fifth entry; with no level played, the last session is stored as "None" with
        // a time of 0.
        Press("down", "down", "down", "down", "a");
        Assert.True(Engine.QuitRequested);
        Assert.Equal("None", PlayerPrefs.GetString("LastSessionLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("LastSessionTime"));
    }
}
