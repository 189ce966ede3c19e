/*
 * Keeps the loaded tile map and its location data, and handles level loading, teleporting and grid
 * lookups. ReloadLevelFromData rebuilds the world state from save data and the active party, then
 * switches to it with a fade. LoadLevel only records a LoadingOperation for a valid location.
 * LoadTileMap is where m_currentTileMap and m_sniperBoundings get set. The teleport and
 * tile-lookup methods read that map, so they need LoadTileMap to have run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoSingleton<LevelManager>
{
    TileMap m_currentTileMap;
    LocationData m_currentLocationData;

    public delegate void OnTileEnterHandler(Tile tile);
    /// <summary>
    /// Public delegate field, so listeners join with +=. A plain = from outside replaces every
    /// current listener.
    /// </summary>
    public OnTileEnterHandler OnTileEnter;

    [SerializeField]
    SniperAgent m_sniperControllerPrefab;
    SniperBoundings m_sniperBoundings;

    [SerializeField]
    GridAlert m_gridAlert;

	/// <summary>
	/// Holds the last operation made by a valid LoadLevel call. A later valid call replaces it.
	/// </summary>
	LoadingOperation m_loadingOp;


	#region GETTERS

	public TileMap CurrentTileMap { get { return m_currentTileMap; } }
    public LocationData CurrentLocationData { get { return m_currentLocationData; } }
    public SniperAgent SniperControllerPrefab { get { return m_sniperControllerPrefab; } }
    public SniperBoundings SniperBoundings { get { return m_sniperBoundings; } }
    public GridAlert GridAlert { get { return m_gridAlert; } }

    #endregion


    #region ACTIONS

    public void NotifyCurrentTileChanged(Tile currentTile)
    {
        // The delegate is null while nobody listens, so calling it unchecked would throw.
        if (OnTileEnter != null)
            OnTileEnter(currentTile);

    }

    #endregion



    void Start()
    {
        // The camera manager is set up once, when this manager's Start runs.
        CameraManager.Instance.Initialize();
    }

    void Update()
    {

    }


    
    public void ReloadLevelFromData()
    {

        // With no active party member there is no actor to spawn, so the reload does nothing at
        // all.
        if (GameUtils.PartyMembers.ActivesCount > 0)
        {

            ActorData actorData = GameDataManager.Instance.GetActorData(GameUtils.PartyMembers.GetFirstActiveMemberID());
            Actor player = EntityManager.Instance.GetOrCreateActor(actorData);
            LocationData location = GameDataManager.Instance.GetLocation(GameUtils.SaveData.LocationID);

            // Existing states are freed first. The WorldState that gets initialized and entered
            // below is only fetched after that release.
            GameStateManager.Instance.FreeStates();
            WorldState worldState = GameStateManager.Instance.GetState<WorldState>(GameStateManager.EGameState.WorldState);
            worldState.InitializeWorldState(location, actorData, EDirection.Right, player.PlayerGridPosition);
            // The callback given here shows the morale HUD. If the location is flagged
            // LoadWithRain, it also starts the default rain preset.
            GameStateManager.Instance.ChangeState(
                    worldState,
                    FadeInfo.CreateDefault(),
                    delegate ()
                    {
						UIManager.Instance.ShowView (ViewType.MoraleHud);
                        if (location.LoadWithRain)
                        {
                            RainManager.Instance.MakeRainDefaultPreset();
                        }
                    }
                );

        }

    }

	/// <summary>
    /// Load Level method for the Unity SceneManager when using Multiscene structure
    /// </summary>
	/// <param name="location">Location data</param>
	public void LoadLevel(LocationData location)
	{

        // A null location or an empty PrefabName returns early and leaves m_loadingOp as it was.
        if ((location == null) || 
			string.IsNullOrEmpty(location.PrefabName))
		{
			return;
		}

		m_loadingOp = new LoadingOperation(location);

    }

    /// <summary>
    /// Load Level method for the Unity SceneManager when using Multiscene structure
    /// </summary>
    /// <param name="location">Location data</param>
    /// <param name="playerCharacter"> Player character to be spawned on the map </param>
    /// <param name="actorDirection"> Player character direction </param>
    /// <param name="characterSpawnPos"> Player character origin position on the map </param>
    public void LoadLevel(LocationData location, ActorData playerCharacter, EDirection actorDirection, Vector2Int characterSpawnPos)
    {
        // Same guard as the single-argument overload, so the spawn data is ignored for a location
        // that has no prefab name.
        if ((location == null) || 
			string.IsNullOrEmpty(location.PrefabName))
        {
            return;
        }

		m_loadingOp = new LoadingOperation (location, playerCharacter, actorDirection, characterSpawnPos);

    }


    public TileMap LoadTileMap(GameObject levelPrefab, LocationData location)
    {
        // The location is recorded before the map is built, so it changes even if instantiation
        // below throws.
        m_currentLocationData = location;

        // The previous map is destroyed first, so only one map is tracked at a time.
        if (m_currentTileMap != null)
            m_currentTileMap.DestroyMap();

        GameObject map = Instantiate(levelPrefab, Vector3.zero, Quaternion.identity);
        // The prefab root must carry a TileMap. Otherwise this is null and InitializeGrid throws.
        m_currentTileMap = map.GetComponent<TileMap>();
        m_currentTileMap.InitializeGrid();
        // For example, a prefab named "Forest" gives a container named "Forest Entity Container".
        m_currentTileMap.PrefabsContainer.name = levelPrefab.name + " Entity Container";

        // Null when the map prefab has no SniperBoundings component.
        m_sniperBoundings = m_currentTileMap.GetComponent<SniperBoundings>();

        return m_currentTileMap;
    }

    public void TeleportCharacter(Vector2Int spawnGridPosition, EDirection actorDirection)
    {
        var spawnTile = m_currentTileMap.TileFromGridPoint(spawnGridPosition);
        // If no tile exists at the grid point, the call does nothing and the player stays where it
        // was.
        if (spawnTile != null)
        {
            EntityManager.Instance.PlayerEntity.Agent.TeleportAgent(spawnTile, actorDirection);
        }
    }

    public void TeleportEntity(GridBehaviour gridBehaviour, Vector2Int gridPosition, EDirection actorDirection)
    {
        var spawnTile = m_currentTileMap.TileFromGridPoint(gridPosition);
        if (spawnTile != null)
        {
            // Moves the given behaviour's own agent, not the player's, as TeleportCharacter does.
            gridBehaviour.Agent.TeleportAgent(spawnTile, actorDirection);
        }
    }

    public Tile GetNextDirectionTile(Tile currentTile, EDirection direction)
    {
        // Any direction outside the four cases, such as None, leaves (0,0), so the tile at the
        // grid origin is returned.
        Vector2Int nextGridPosition = new Vector2Int();

        switch (direction)
        {
            case EDirection.Up:
                // Up is +y: from (3,4), Up gives (3,5) and Down gives (3,3).
                nextGridPosition = new Vector2Int(currentTile.GridPosition.x, currentTile.GridPosition.y + 1);
                break;
            case EDirection.Down:
                nextGridPosition = new Vector2Int(currentTile.GridPosition.x, currentTile.GridPosition.y - 1);
                break;
            case EDirection.Left:
                nextGridPosition = new Vector2Int(currentTile.GridPosition.x - 1, currentTile.GridPosition.y);
                break;
            case EDirection.Right:
                nextGridPosition = new Vector2Int(currentTile.GridPosition.x + 1, currentTile.GridPosition.y);
                break;
        }

        return CurrentTileMap.TileFromGridPoint(nextGridPosition);
    }

    public EDirection GetDirectionBetweenTiles(Tile origin, Tile destination)
    {
        // x is compared before y, so a diagonal resolves horizontally. From (0,0) to (2,5) gives
        // Right, and to (-1,5) gives Left.
        if (destination.GridPosition.x > origin.GridPosition.x)
            return EDirection.Right;
        else if (destination.GridPosition.x < origin.GridPosition.x)
            return EDirection.Left;
        else if (destination.GridPosition.y > origin.GridPosition.y)
            return EDirection.Up;
        else if (destination.GridPosition.y < origin.GridPosition.y)
            return EDirection.Down;
        // Reached only when both tiles share a grid position.
        return EDirection.None;
    }
}
