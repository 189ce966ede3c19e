// The host's scene builder, events part: event containers on level tiles, their pages and step nodes,
// as the event editor would save them.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// A step node with its options; each option links to the node with the next ID, the last to -1.
    /// Links to other nodes are given as key and next ID pairs with Link.
    /// </summary>
    public static T Step<T>(int id, params object[] fields) where T : BaseAction
    {
        T step = Asset<T>(typeof(T).Name + id, fields);
        step.ID = id;
        step.InitializeOptions();
        return step;
    }

    /// <summary>
    /// Sets where the step's options lead: key and next node ID pairs.
    /// </summary>
    public static T Link<T>(T step, params object[] links) where T : BaseAction
    {
        for (int i = 0; i < links.Length; i += 2)
        {
            OptionField option = step.Options.Find(x => x.Key == (string)links[i]);
            if (option == null)
            {
                option = new OptionField((string)links[i]);
                step.Options.Add(option);
            }
            option.NextNodeID = (int)links[i + 1];
        }

        return step;
    }

    /// <summary>
    /// A page run by the trigger that starts at its first step; steps with a Default option are
    /// chained in the given order unless already linked.
    /// </summary>
    public static EventPage Page(EEventTrigger trigger, params BaseAction[] steps)
    {
        EventPage page = new EventPage { EventTrigger = trigger, ActionNodes = new List<BaseAction>(steps) };
        page.StartingNodeId = steps.Length > 0 ? steps[0].ID : -1;
        for (int i = 0; i + 1 < steps.Length; i++)
        {
            OptionField option = steps[i].Options.Find(x => x.Key == "Default");
            if (option != null && !option.HasOptionLinked())
            {
                option.NextNodeID = steps[i + 1].ID;
            }
        }

        return page;
    }

    /// <summary>
    /// An event container of one Autorun page with the steps, as an actor's AI script or a battle's
    /// own events.
    /// </summary>
    public static EventContainer Script(string name, params BaseAction[] steps)
    {
        return Asset<EventContainer>(name, "m_eventPages", new List<EventPage> { Page(EEventTrigger.Autorun, steps) });
    }

    /// <summary>
    /// Puts an event container with the pages on the level's tile at (x, y).
    /// </summary>
    public static EventContainer Event(GameObject level, int x, int y, string name, params EventPage[] pages)
    {
        EventContainer container = Asset<EventContainer>(name, "m_eventPages", new List<EventPage>(pages));
        level.GetComponent<TileMap>().m_grid[x].Rows[y].EventContainer = container;
        return container;
    }

    /// <summary>
    /// The emote bubble prefabs of EmotesManager: "shock" and "moraleup".
    /// </summary>
    private static void Emotes(GameObject emotesManager)
    {
        var emotes = new List<EmoteIcon>();
        foreach (string id in new[] { "shock", "moraleup" })
        {
            emotes.Add(Set(Prefab("Emote_" + id, typeof(Animator), typeof(EmoteIcon)).GetComponent<EmoteIcon>(), "m_emoteID", id));
            Set(emotes[emotes.Count - 1], "m_emoteAnimator", emotes[emotes.Count - 1].GetComponent<Animator>());
        }

        Set(emotesManager.GetComponent<EmotesManager>(), "m_emotePrefabs", emotes);
    }

    /// <summary>
    /// A pattern texture for each transition pattern of TransitionsManager.
    /// </summary>
    private static void Transitions(GameObject transitionsManager)
    {
        var textures = new List<TransitionTex>();
        foreach (TransitionsManager.EPatternType pattern in System.Enum.GetValues(typeof(TransitionsManager.EPatternType)))
        {
            textures.Add(new TransitionTex { TransitionPattern = pattern, TransitionTexture = new Texture2D(64, 64) });
        }

        Set(transitionsManager.GetComponent<TransitionsManager>(), "m_patternTextures", textures);
    }
}
