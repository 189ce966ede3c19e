// The host's scene builder, part two: the game's data assets, the first level and the "Init" scene.
using System;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using DarkTonic.MasterAudio;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// What the designers set in the Init scene and in the data assets. The tests change it before
/// they build.
/// </summary>
public class GameSetup
{
    /// <summary>
    /// Stats are keyed by stat ID, and Actor and Enemy choose each value by that key ("hp",
    /// "morale", "attack", "agility"). Because Actor reads Stats when it is called, an actor built
    /// before a stat is added gets no customizer for that stat.
    /// </summary>
    public Dictionary<string, ActorStat> Stats = new Dictionary<string, ActorStat>();
    public List<ActorData> Actors = new List<ActorData>();
    public List<ActorData> Party = new List<ActorData>();
    public List<ItemData> Items = new List<ItemData>();
    public List<ItemData> InitialItems = new List<ItemData>();
    public List<LocationData> Locations = new List<LocationData>();
    public List<CostumeData> Costumes = new List<CostumeData>();
    public List<QuestData> Quests = new List<QuestData>();
    public List<BattleFieldData> BattleFields = new List<BattleFieldData>();
    public List<BasicData> Basics = new List<BasicData>();
    /// <summary>
    /// Maps a level prefab's name to the prefab. BuildInit registers every entry under
    /// "Prefabs/Levels/" plus that name.
    /// </summary>
    public Dictionary<string, GameObject> Levels = new Dictionary<string, GameObject>();
    public LocationData FirstLevel;
    /// <summary>
    /// The spawn tile handed to GameInitializer as m_spawnPosX and m_spawnPosY. The default (3, 3)
    /// lies inside the 10 by 10 default map.
    /// </summary>
    public int SpawnX = 3;
    public int SpawnY = 3;

    /// <summary>
    /// A small game: Rourke and Ivan, a potion, and a 10 by 10 test map.
    /// </summary>
    public static GameSetup Default()
    {
        GameSetup setup = new GameSetup();
        // The stats have to be filled before the Actor calls below, since each actor builds one
        // customizer per stat present at that moment.
        foreach (string id in new[] { "hp", "morale", "attack", "defense", "agility", "luck" })
        {
            setup.Stats[id] = SceneBuilder.Asset<ActorStat>(id, "ID", id, "Name", id);
        }

        setup.Actors.Add(setup.Actor("Rourke", 10, 100));
        setup.Actors.Add(setup.Actor("Ivan", 8, 100));
        // AddRange takes the actors present now, so actors added to Actors later, such as an
        // Enemy, do not join the party.
        setup.Party.AddRange(setup.Actors);
        setup.Items.Add(SceneBuilder.Asset<ItemData>("Potion", "m_id", "Potion", "m_name", "Potion", "m_description", "Heals",
            "m_type", EItemType.Consumable, "m_usableInWorld", true, "m_usableInBattle", true, "m_consumeAfterUse", true));
        // The initial item is the same potion object as Items[0], not a second potion.
        setup.InitialItems.Add(setup.Items[0]);
        // Location also builds the 10 by 10 level and stores it in Levels under "TestMap".
        setup.FirstLevel = setup.Location("L_Test", "TestMap", 10, 10);
        return setup;
    }

    /// <summary>
    /// A playable actor with a costume, an animated grid prefab and its stats.
    /// </summary>
    public ActorData Actor(string id, int hp, int morale)
    {
        GameObject grid = SceneBuilder.Prefab(id + "Grid", typeof(SpriteRenderer), typeof(EntityAgent), typeof(EntityAnimator), typeof(GridBehaviour));
        CostumeData costume = SceneBuilder.Asset<CostumeData>(id + "Costume", "m_gridBehaviourPrefab", grid.GetComponent<GridBehaviour>(),
            "m_moraleHudIcon", new Sprite());
        Costumes.Add(costume);
        var growth = new List<StatGrowthCustomizer>();
        foreach (var stat in Stats)
        {
            // A worked case: for Rourke (10, 100) "hp" starts at 10, "morale" at 100, and attack,
            // defense, agility and luck at 5, each with a growth quantity of 1.
            int initial = stat.Key == "hp" ? hp : stat.Key == "morale" ? morale : 5;
            growth.Add(SceneBuilder.Asset<StatGrowthCustomizer>(id + stat.Key, "StatOwner", stat.Value, "InitialQuantity", initial, "DefaultGrowthQuantity", 1));
        }

        // Animated reads actor.CostumeData, so the costume has to be set in this Asset call. It
        // then gives the grid prefab Idle, Walk and PushingRocks animations.
        return SceneBuilder.Animated(SceneBuilder.Asset<ActorData>(id, "m_id", id, "m_name", id, "m_costumeData", costume, "m_statCustomizers", growth,
            "m_initialLevel", 1, "m_isPlayableActor", true, "m_battleActorParts", new List<BattleActorPart>(),
            "m_abilities", new List<AbilityEffectData>(), "m_canMoveOnGrid", true), EStates.Idle, EStates.Walk, EStates.PushingRocks);
    }

    /// <summary>
    /// A location whose level prefab is a walkable grid of the given size.
    /// </summary>
    public LocationData Location(string id, string prefabName, int width, int height)
    {
        LocationData location = SceneBuilder.Asset<LocationData>(id, "m_id", id, "m_name", id, "m_cityName", "City",
            "m_locationName", id, "m_prefabName", prefabName);
        Locations.Add(location);
        // A second location with the same prefab name replaces the level stored here, while
        // Locations keeps both entries.
        Levels[prefabName] = SceneBuilder.Level(prefabName, width, height);
        return location;
    }
}

public static partial class SceneBuilder
{
    /// <summary>
    /// A level prefab: a TileMap with a walkable grid, one tile 32 units wide, and camera bounds
    /// over the grid.
    /// </summary>
    public static GameObject Level(string name, int width, int height)
    {
        GameObject level = Prefab(name, typeof(TileMap));
        level.GetComponent<TileMap>().CreateGrid(width, height, 16f);
        // The camera bounds span 32 units per tile from the origin: a 10 by 10 grid gives a 320 by
        // 320 rectangle.
        Set(level.AddComponent<CameraBoundings>(), "m_rect", new Rect(0f, 0f, width * 32f, height * 32f));
        return level;
    }

    /// <summary>
    /// Builds the "Init" scene: the managers' prefabs in ManagersLoader's list, GameInitializer,
    /// the event system and the music players. The engine then calls GameInitializer.Start.
    /// </summary>
    public static void BuildInit(GameSetup setup)
    {
        // Engine and Resources are cleared first because Host.Run calls this again whenever the
        // game asks for "Init". The levels are then registered again from the setup.
        Engine.Reset();
        Resources.Clear();
        foreach (var level in setup.Levels)
        {
            Resources.Register("Prefabs/Levels/" + level.Key, level.Value);
        }

        var managers = new List<MonoBehaviour>();
        // The managers enter the list in this order, and ManagersLoader's m_managerList gets that
        // same order.
        foreach (Type type in new[] { typeof(TimeManager), typeof(InputManager), typeof(AudioEventManager), typeof(AudioManager),
            typeof(GameDataManager), typeof(CameraManager), typeof(EntityManager), typeof(PathfindingManager), typeof(LevelManager),
            typeof(ActionEventManager), typeof(GameStateManager), typeof(TransitionsManager), typeof(UIManager), typeof(QuestManager),
            typeof(CinematicsManager), typeof(AnalyticsManager), typeof(RainManager), typeof(EmotesManager), typeof(PrefabDatabase) })
        {
            // Each prefab is named after its type and carries that component, which
            // GetComponent(type) fetches back for the list.
            managers.Add((MonoBehaviour)Prefab(type.Name, type).GetComponent(type));
        }

        // Every type appears once in the list above, so each Find returns that manager. The steps
        // below fill in what each manager holds.
        Holders(managers.Find(x => x is GameDataManager).gameObject, setup);
        Camera(managers.Find(x => x is CameraManager).gameObject);
        Emotes(managers.Find(x => x is EmotesManager).gameObject);
        Transitions(managers.Find(x => x is TransitionsManager).gameObject);
        SniperAgent(managers.Find(x => x is LevelManager).gameObject);
        AlertPrefab(managers.Find(x => x is LevelManager).gameObject);
        BattleFieldEntry(managers.Find(x => x is PrefabDatabase).gameObject);
        BuildUI(managers.Find(x => x is UIManager).gameObject);

        // These objects are made outside the manager list: two music playlist controllers and an
        // EventSystem driven by Rewired's input module.
        Child(null, "PlaylistControllerMusic", typeof(PlaylistController));
        Child(null, "PlaylistControllerAmbience", typeof(PlaylistController));
        Child(null, "EventSystem", typeof(EventSystem), typeof(RewiredStandaloneInputModule));

        // Init stays inactive while its components are added and filled, and it is activated only
        // at the end. This way, as in Unity, the components do not wake before ManagersLoader and
        // GameInitializer have their fields.
        GameObject init = new GameObject("Init");
        init.SetActive(false);
        Set(init.AddComponent<ManagersLoader>(), "m_managerList", managers);
        Set(init.AddComponent<GameInitializer>(), "m_level", setup.FirstLevel);
        // Set matches its field names as strings, so each name must be written exactly as the
        // component's field is spelled.
        Set(init.GetComponent<GameInitializer>(), "m_partyMemebers", setup.Party);
        Set(init.GetComponent<GameInitializer>(), "m_initialItems", setup.InitialItems);
        Set(init.GetComponent<GameInitializer>(), "m_spawnPosX", setup.SpawnX);
        Set(init.GetComponent<GameInitializer>(), "m_spawnPosY", setup.SpawnY);
        init.SetActive(true);
    }

    /// <summary>
    /// Each holder component is taken from GameDataManager's own field and given the matching list
    /// from the setup.
    /// </summary>
    private static void Holders(GameObject dataManager, GameSetup setup)
    {
        GameDataManager manager = dataManager.GetComponent<GameDataManager>();
        Set((Component)Get(manager, "m_actorsHolder"), "m_actors", setup.Actors);
        Set((Component)Get(manager, "m_basicsHolder"), "m_basics", setup.Basics);
        Set((Component)Get(manager, "m_locationsHolder"), "m_locations", setup.Locations);
        Set((Component)Get(manager, "m_itemsHolder"), "m_items", setup.Items);
        Set((Component)Get(manager, "m_battleFielsdHolder"), "m_battleFields", setup.BattleFields);
        Set((Component)Get(manager, "m_actorCostumeHolder"), "m_costumes", setup.Costumes);
        Set((Component)Get(manager, "m_questsHolder"), "m_quests", setup.Quests);
    }

    /// <summary>
    /// The world camera child carries the Unity camera plus the ProCamera2D boundaries, shake and
    /// flash components. CameraManager keeps a reference to its ProCamera2D.
    /// </summary>
    private static void Camera(GameObject cameraManager)
    {
        GameObject camera = Child(cameraManager, "WorldCamera", typeof(UnityEngine.Camera), typeof(ProCamera2D),
            typeof(ProCamera2DNumericBoundaries), typeof(ProCamera2DShake), typeof(CameraFlash));
        Set(cameraManager.GetComponent<CameraManager>(), "m_worldCamera", camera.GetComponent<ProCamera2D>());
    }
}
