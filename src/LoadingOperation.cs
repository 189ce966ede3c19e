/*
 * Loads a location synchronously as soon as the object is constructed. It fetches the level prefab
 * from Resources, clears all entities, has LevelManager build the tile map and spawns the player
 * if a character was given. It then copies the tile map's camera rectangle into the camera's
 * numeric boundaries, records the location id in save data and finally signals the tile map that
 * loading is done. The one-argument constructor never spawns a player.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class LoadingOperation 
{
    public const string tileMapPath = "Prefabs/Levels/";
    public LocationData m_location;
    public GameObject m_nextLevel;
    public ActorData m_playerCharacter;
    public Vector2Int m_spawnPosition;
    public EDirection m_actorDirection;

    TileMap m_loadedTileMap;

    public LoadingOperation(LocationData location)
    {
        m_location = location;
        LoadAssets();
    }

    public LoadingOperation(LocationData location, ActorData playerCharacter, EDirection actorDirection, Vector2Int spawnPosition)
    {
        m_location = location;
        m_actorDirection = actorDirection;
        m_playerCharacter = playerCharacter;
        m_spawnPosition = spawnPosition;
        LoadAssets();
    }

    void LoadAssets()
    {
        //Load TileMap prefab
        string path = tileMapPath + m_location.PrefabName;
        // The path is the folder prefix plus the prefab name, so PrefabName "Forest" gives
        // "Prefabs/Levels/Forest". The result is null if no GameObject is found there.
        m_nextLevel = Resources.Load(path) as GameObject;

        // Destroy all entities in current level
        MonoSingleton<EntityManager>.Instance.DestroyAllEntities();

        m_loadedTileMap = MonoSingleton<LevelManager>.Instance.LoadTileMap(m_nextLevel, m_location);

        // The player is spawned only when a character is given and the position has a tile.
        if (m_playerCharacter != null)
        {
            Tile spawnTile = m_loadedTileMap.TileFromGridPoint(m_spawnPosition);
            if (spawnTile != null)
            {
                MonoSingleton<EntityManager>.Instance.InstantiatePlayer(m_playerCharacter, spawnTile, m_actorDirection);
            }
        }

        // Configure Camera Boundings
        CameraBoundings cameraBoundings = m_loadedTileMap.GetComponent<CameraBoundings>();
        if (cameraBoundings)
        {
            ProCamera2DNumericBoundaries numericBoundaries = MonoSingleton<CameraManager>.Instance.WorldCamera.GetComponentInChildren<ProCamera2DNumericBoundaries>();
            // The rect edges map directly: a rect at (0,0) sized 20 by 10 gives left 0, right 20,
            // bottom 0 and top 10.
            numericBoundaries.BottomBoundary = cameraBoundings.Rect.yMin;
            numericBoundaries.TopBoundary = cameraBoundings.Rect.yMax;
            numericBoundaries.RightBoundary = cameraBoundings.Rect.xMax;
            numericBoundaries.LeftBoundary = cameraBoundings.Rect.xMin;
        }

        // Set location id in save data to load the correct level environment
        GameUtils.SaveData.LocationID = !string.IsNullOrEmpty(m_location.ID) ? m_location.ID : "";
        m_loadedTileMap.TileMapLoadedCallback();
    }
}
