using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One grid cell of a TileMap: walkable flag, locked sides, optional prefab and EventContainer,
/// the entity standing on it, self switches kept for the session, and the A* costs. The serialized
/// fields are level data; the rest is rebuilt by Initialize each time the map loads.
/// </summary>
[Serializable]
public class Tile : IHeapItem<Tile>
{
    [SerializeField]
    private bool m_walkable;

    [SerializeField]
    private ESideLocking m_sideLocked;

    [SerializeField]
    private GameObject m_prefab;

    [SerializeField]
    private EventContainer m_eventContainer;

    [SerializeField]
    private Vector2 m_worldPosition;

    [SerializeField]
    private Vector2Int m_gridPosition;

    [NonSerialized]
    private GameObject m_prefabInstance;

    [NonSerialized]
    private ActionEvent m_actionEvent;

    [NonSerialized]
    private GridBehaviour m_resident;

    [NonSerialized]
    private bool m_shouldIgnoreCollisions;

    /// <summary>
    /// Self switches set with "save" off: they live on this tile and are gone when the map reloads.
    /// </summary>
    [NonSerialized]
    private HashSet<string> m_sessionSelfSwitches = new HashSet<string>();

    [NonSerialized]
    public int gCost;

    [NonSerialized]
    public int hCost;

    [NonSerialized]
    public Tile parent;

    [NonSerialized]
    private int m_heapIndex;

    public Tile(bool walkable, Vector2 worldPosition, int gridX, int gridY)
    {
        m_walkable = walkable;
        m_worldPosition = worldPosition;
        m_gridPosition = new Vector2Int(gridX, gridY);
    }

    /// <summary>
    /// False while another entity stands on the tile, even if the tile itself is walkable; the
    /// setter changes only the tile's own flag.
    /// </summary>
    public bool Walkable
    {
        get { return m_walkable && m_resident == null; }
        set { m_walkable = value; }
    }

    public ESideLocking SideLocked
    {
        get { return m_sideLocked; }
        set { m_sideLocked = value; }
    }

    public GameObject Prefab
    {
        get { return m_prefab; }
        set { m_prefab = value; }
    }

    public GameObject PrefabInstance
    {
        get { return m_prefabInstance; }
        set { m_prefabInstance = value; }
    }

    public EventContainer EventContainer
    {
        get { return m_eventContainer; }
        set { m_eventContainer = value; }
    }

    /// <summary>
    /// The event run from this tile: its own, or a neighbour's that affects it (set by
    /// ActionEvent.InitAffectedTiles).
    /// </summary>
    public ActionEvent ActionEvent
    {
        get { return m_actionEvent; }
        set { m_actionEvent = value; }
    }

    public GridBehaviour Resident
    {
        get { return m_resident; }
    }

    /// <summary>
    /// Lets entities step onto the tile even while it is occupied or not walkable.
    /// </summary>
    public bool ShouldIgnoreCollisions
    {
        get { return m_shouldIgnoreCollisions; }
        set { m_shouldIgnoreCollisions = value; }
    }

    public Vector2 WorldPosition
    {
        get { return m_worldPosition; }
        set { m_worldPosition = value; }
    }

    public Vector2Int GridPosition
    {
        get { return m_gridPosition; }
        set { m_gridPosition = value; }
    }

    public int fCost
    {
        get { return gCost + hCost; }
    }

    public int HeapIndex
    {
        get { return m_heapIndex; }
        set { m_heapIndex = value; }
    }

    /// <summary>
    /// Heap order: lower fCost first, then lower hCost.
    /// </summary>
    public int CompareTo(Tile other)
    {
        int compare = fCost.CompareTo(other.fCost);
        if (compare == 0)
        {
            compare = hCost.CompareTo(other.hCost);
        }
        return compare;
    }

    /// <summary>
    /// Called for every tile when the map loads, after its positions are set. A tile with an
    /// EventContainer gets its ActionEvent, which it starts or shows once the whole map is loaded.
    /// </summary>
    public void Initialize(TileMap tileMap)
    {
        m_resident = null;
        m_sessionSelfSwitches = new HashSet<string>();
        m_actionEvent = null;

        if (m_eventContainer != null)
        {
            m_actionEvent = new ActionEvent(this);
            tileMap.m_onTileMapLoaded += OnTileMapLoaded;
        }
    }

    /// <summary>
    /// Runs when the map has loaded and the player is placed: the highest page whose conditions
    /// hold is selected and its actor spawned, and an Autorun page whose conditions hold starts.
    /// </summary>
    private void OnTileMapLoaded(TileMap tileMap)
    {
        List<EventPage> pages = m_eventContainer.EventPages;
        for (int i = pages.Count - 1; i >= 0; i--)
        {
            if (pages[i].ConditionsMeet(m_actionEvent))
            {
                m_actionEvent.SelectedPage = i;
                m_actionEvent.TrySpawnEventEntity();
                break;
            }
        }

        tileMap.StartCoroutine(StartAutorunPage());
    }

    /// <summary>
    /// Waits for the state change that loaded the map to end, since a page's fade would otherwise
    /// take the TransitionsManager from the state's own fade in.
    /// </summary>
    private IEnumerator StartAutorunPage()
    {
        yield return new WaitWhile(() => MonoSingleton<GameStateManager>.Instance.CurrentStatus == GameStateManager.EStatus.Busy);
        MonoSingleton<ActionEventManager>.Instance.TryStartEvent(m_actionEvent, EEventTrigger.Autorun);
    }

    /// <summary>
    /// Destroys what the tile's event spawned (actor and alert) when the map goes away.
    /// </summary>
    public void OnTileDestroyed()
    {
        if (m_actionEvent != null)
        {
            m_actionEvent.OnTileDestroyed();
        }
    }

    /// <summary>
    /// Refuses (returns false) while another entity stands here.
    /// </summary>
    public bool AddResident(GridBehaviour entity)
    {
        if (m_resident != null && m_resident != entity)
        {
            return false;
        }
        m_resident = entity;
        return true;
    }

    public void RemoveResident()
    {
        m_resident = null;
    }

    /// <summary>
    /// An entity arrived here. Only the player's arrival is announced through LevelManager, which
    /// checks step and touch events and updates the alerts.
    /// </summary>
    public void OnTileEnter(GridBehaviour entity, Tile tile)
    {
        if (entity.IsPlayer)
        {
            MonoSingleton<LevelManager>.Instance.NotifyCurrentTileChanged(tile);
        }
    }

    /// <summary>
    /// The entity leaves; the tile is free again if it was that entity's. One that only stood here,
    /// refused as resident, leaves the tile to its resident.
    /// </summary>
    public void OnTileExit(GridBehaviour entity)
    {
        if (m_resident == entity)
        {
            RemoveResident();
        }
    }

    /// <summary>
    /// The neighbouring tile in the direction on the current map; false at the map's edge.
    /// </summary>
    public bool TryGetNextTile(EDirection direction, out Tile nextTile)
    {
        nextTile = MonoSingleton<LevelManager>.Instance.GetNextDirectionTile(this, direction);
        return nextTile != null;
    }

    public bool HasSessionSelfSwitchActive(string switchName)
    {
        return m_sessionSelfSwitches.Contains(switchName);
    }

    public void ActivateSessionSelfSwitch(string switchName, bool value)
    {
        if (value)
        {
            m_sessionSelfSwitches.Add(switchName);
        }
        else
        {
            m_sessionSelfSwitches.Remove(switchName);
        }
    }
}
