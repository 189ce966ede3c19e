// The host's scene builder, sniper part: the sniper HUD, the sniper agent prefab, and a small sniper
// level with drone targets and the events that start and run sniper mode.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// The sniper HUD, with bullet and target widget prefabs that carry their Image.
    /// </summary>
    public static SniperMenuView SniperMenu(GameObject parent)
    {
        SniperMenuView view = View<SniperMenuView>(parent);
        UIBulletPanel bullets = (UIBulletPanel)Get(view, "m_bulletPanel");
        Set(bullets, "m_bulletPrefab", Prefab("Bullet", typeof(Image), typeof(UIBulletWidget)).GetComponent<UIBulletWidget>());
        Set(view, "m_targetPrefab", Prefab("Target", typeof(Image), typeof(UITargetWidget)).GetComponent<UITargetWidget>());
        Set(view, "m_remainingTimeText", Child<TextMeshProUGUI>(view.gameObject, "RemainingTime"));
        return view;
    }

    /// <summary>
    /// The sniper agent prefab that LevelManager places: it moves 32 units a second.
    /// </summary>
    public static void SniperAgent(GameObject levelManager)
    {
        SniperAgent agent = (SniperAgent)Get(levelManager.GetComponent<LevelManager>(), "m_sniperControllerPrefab");
        Set(agent, "m_moveSpeed", 32f);
        Set(agent, "m_breathingMoveSpeed", 16f);
    }

    /// <summary>
    /// A 10 by 10 sniper level, "L_Sniper", bounded by SniperBoundings over the grid, with a drone
    /// on each given tile (driven by an EntityAI when ai is set) and an Autorun RunSniperMode whose
    /// outcome turns on the switch of the same name.
    /// </summary>
    public static LocationData SniperLevel(GameSetup setup, bool ai, params Vector2Int[] drones)
    {
        LocationData location = setup.Location("L_Sniper", "SniperMap", 10, 10);
        GameObject level = setup.Levels["SniperMap"];
        Set(level.AddComponent<SniperBoundings>(), "m_rect", new Rect(0f, 0f, 320f, 320f));
        TileMap map = level.GetComponent<TileMap>();
        for (int i = 0; i < drones.Length; i++)
        {
            ActorData drone = setup.Actor("Drone" + i, 10, 10);
            setup.Actors.Add(drone);
            Child(((CostumeData)Get(drone, "m_costumeData")).GridBehaviourPrefab.gameObject, "Body", typeof(BoxCollider2D), typeof(SniperAgentBodyPart))
                .GetComponent<BoxCollider2D>().size = new Vector2(32f, 32f);
            Set(drone, "m_aiActionContainer", SniperEvent(EEventTrigger.Autorun, Asset<AIEntityWaitAction>("Patrol")));
            Set(drone, "m_runAndHideEvent", SniperEvent(EEventTrigger.Autorun, Asset<AIEntityWaitAction>("Hide")));
            EventContainer page = SniperEvent(EEventTrigger.ActionButton);
            page.EventPages[0].EventActor = drone;
            page.EventPages[0].EntityBehaviour = ai ? EEntityBehaviour.AI : EEntityBehaviour.Static;
            map.TileFromGridPoint(drones[i]).EventContainer = page;
        }

        var outcomes = new List<BaseAction> { Asset<RunSniperMode>("RunSniperMode") };
        foreach (string outcome in new[] { "ActorsKilled", "OutOfBullets", "OutOfTime" })
        {
            outcomes.Add(Asset<ControlSwitches>(outcome, "m_switch", Asset<Switch>(outcome)));
        }
        map.TileFromGridPoint(new Vector2Int(0, 9)).EventContainer = SniperEvent(EEventTrigger.Autorun, outcomes.ToArray());
        return location;
    }

    /// <summary>
    /// Puts an event on the first map's tile that runs the given step when the player steps on it.
    /// </summary>
    public static void SniperStepEvent(GameSetup setup, Vector2Int tile, BaseAction step)
    {
        setup.Levels[setup.FirstLevel.PrefabName].GetComponent<TileMap>().TileFromGridPoint(tile).EventContainer = SniperEvent(EEventTrigger.PlayerStep, step);
    }

    /// <summary>
    /// A one-page event container whose nodes run in order; a node with several options links
    /// each option to the next nodes in turn.
    /// </summary>
    private static EventContainer SniperEvent(EEventTrigger trigger, params BaseAction[] nodes)
    {
        EventContainer container = Asset<EventContainer>("Event");
        EventPage page = new EventPage { EventTrigger = trigger, StartingNodeId = nodes.Length > 0 ? 0 : -1 };
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].ID = i;
            nodes[i].InitializeOptions();
            page.ActionNodes.Add(nodes[i]);
        }
        if (nodes.Length > 0 && nodes[0].Options.Count > 1)
        {
            for (int i = 0; i < nodes[0].Options.Count && i + 1 < nodes.Length; i++)
            {
                nodes[0].Options[i].NextNodeID = i + 1;
            }
        }

        container.EventPages.Add(page);
        return container;
    }
}
