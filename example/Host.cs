// The host: plays the engine's part. It builds the "Init" scene, runs the frame loop, turns typed
// commands into the input actions that the game's input configuration maps each key to, and prints
// what the screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class Host
{
    /// <summary>
    /// Frames a typed command leaves the game to run after its key is released.
    /// </summary>
    public const int FramesPerCommand = 20;

    private static readonly Dictionary<string, string[]> ButtonsByKey = new Dictionary<string, string[]>
    {
        { "a", new[] { "Interaction", "UISubmit", "BattleSubmit" } },
        { "b", new[] { "Cancellation", "UICancel", "BattleCancel" } },
        { "x", new[] { "Acceleration" } },
        { "y", new[] { "Skip", "UISkip" } },
        { "up", new[] { "UIChoiceVerticalUp", "BattleUp" } },
        { "down", new[] { "UIChoiceVerticalDown", "BattleDown" } },
        { "left", new[] { "BattleLeft" } },
        { "right", new[] { "BattleRight" } },
    };

    private static readonly Dictionary<string, (string[] Axes, float Value)> AxesByKey = new Dictionary<string, (string[], float)>
    {
        { "up", (new[] { "Move Vertical", "UIVertical" }, 1f) },
        { "down", (new[] { "Move Vertical", "UIVertical" }, -1f) },
        { "left", (new[] { "Move Horizontal", "UIHorizontal" }, -1f) },
        { "right", (new[] { "Move Horizontal", "UIHorizontal" }, 1f) },
    };

    private readonly GameSetup m_setup;
    private readonly Dictionary<TMP_Text, string> m_shownTexts = new Dictionary<TMP_Text, string>();

    public Host(GameSetup setup)
    {
        m_setup = setup;
        ReInput.Reset();
        SceneBuilder.BuildInit(setup);
        Engine.RunFrame();
    }

    public static Player Input
    {
        get { return ReInput.players.GetPlayer("Player0"); }
    }

    /// <summary>
    /// Runs frames, and rebuilds "Init" when the game asks for that scene.
    /// </summary>
    public void Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            Engine.RunFrame();
            if (Engine.RequestedScene == "Init")
            {
                Engine.RequestedScene = null;
                SceneBuilder.BuildInit(m_setup);
            }
        }
    }

    /// <summary>
    /// Runs one typed command: a key pressed for a frame and released, `wait N` or `quit`.
    /// </summary>
    public bool Command(string line)
    {
        string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        if (words[0] == "quit")
        {
            Application.Quit();
            return false;
        }
        if (words[0] == "wait")
        {
            Run(words.Length > 1 && int.TryParse(words[1], out int frames) ? frames : FramesPerCommand);
            return true;
        }
        if (!ButtonsByKey.ContainsKey(words[0]))
        {
            Console.WriteLine("keys: up down left right a b x y, wait N, quit");
            return true;
        }

        Press(words[0], true);
        Run(1);
        Press(words[0], false);
        Run(FramesPerCommand);
        return !Engine.QuitRequested;
    }

    public static void Press(string key, bool down)
    {
        foreach (string action in ButtonsByKey[key])
        {
            Input.SetButton(action, down);
        }
        if (AxesByKey.TryGetValue(key, out var axes))
        {
            foreach (string axis in axes.Axes)
            {
                Input.SetAxis(axis, down ? axes.Value : 0f);
            }
        }
    }

    /// <summary>
    /// What the screen shows: the open views, the selected element, the texts set since the last
    /// look, and where the player stands.
    /// </summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        var views = UnityEngine.Object.FindObjectsOfType<BaseView>().Where(v => v.gameObject.activeInHierarchy).Select(v => v.ViewType.ToString());
        screen.AppendLine("views: " + string.Join(", ", views));
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        if (selected != null && selected.activeInHierarchy)
        {
            screen.AppendLine("selected: " + selected.name);
        }
        foreach (TMP_Text text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text)
                && (!m_shownTexts.TryGetValue(text, out string shown) || shown != text.text))
            {
                m_shownTexts[text] = text.text;
                screen.AppendLine(text.name + ": " + text.text);
            }
        }
        EntityManager entities = MonoSingleton<EntityManager>.Instance;
        if (entities != null && entities.PlayerActor != null && entities.PlayerActor.GridBehaviourInstance != null)
        {
            Tile tile = entities.PlayerActor.GridBehaviourInstance.Agent.CurrentTile;
            screen.AppendLine("player: " + entities.PlayerActor.ID + (tile != null ? " at " + tile.GridPosition : ""));
        }
        return screen.ToString().TrimEnd();
    }
}
