using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game from the Init scene that the host builds, with its own save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected GameSetup Setup = GameSetup.Default();
    protected Host Host;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
        Directory.CreateDirectory(DataPath);
        // GameUtils fixes its save paths once per run; here each test has a folder of its own.
        GameUtils.m_dataPath = Application.persistentDataPath + "/SaveData";
        GameUtils.m_dataInfoPath = Application.persistentDataPath + "/SaveInfo";
        UnityEngine.Random.InitState(1);
    }

    /// <summary>
    /// Builds Init from Setup and lets the title screen fade in.
    /// </summary>
    protected void Boot()
    {
        Host = new Host(Setup);
        Host.Run(60);
    }

    /// <summary>
    /// Boots and starts a new game from the title menu, as a player would.
    /// </summary>
    protected void NewGame()
    {
        Boot();
        Host.Command("a");
        Host.Run(60);
    }

    protected void Press(params string[] keys)
    {
        foreach (string key in keys)
        {
            Host.Command(key);
        }
    }

    protected static string Text(Component owner, string field)
    {
        return ((TMPro.TMP_Text)SceneBuilder.Get(owner, field)).text;
    }

    protected static T Manager<T>() where T : MonoSingleton<T>
    {
        return MonoSingleton<T>.Instance;
    }

    public void Dispose()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
        try
        {
            Directory.Delete(DataPath, true);
        }
        catch (IOException)
        {
        }
    }
}
