/*
 * Creates, rebuilds and removes the scene GridBehaviour that represents an Any. CreateBehaviour
 * instantiates a prefab on first use and otherwise calls UpdateBehaviour. UpdateBehaviour destroys
 * the old object and spawns a replacement on the same tile, restoring facing, player flag, camera
 * focus and scene parent. Each new object is registered on the Any through SetBehaviour, and later
 * steps read it from there.
 */
using UnityEngine;

public static class BehaviourFactory
{
    /// <summary>
    /// Create a prefab for the Entity
    /// </summary>
    public static GridBehaviour CreateBehaviour(Any any)
    {
            // Unity's object truth test also treats a destroyed behaviour as absent.
            if (any.GridBehaviourInstance)
            {
                UpdateBehaviour(any);
            }
            else
            {
                InstantiateBehaviour(any);
            }

        return any.GridBehaviourInstance;
    }

    /// <summary>
    /// Removes Everything from the tile
    /// </summary>
    public static Tile TryRemoveAnyResidence(Any any)
    {
        if (any.GridBehaviourInstance != null &&
            any.GridBehaviourInstance.Agent != null)
        {
            Tile oldTile = any.GridBehaviourInstance.Agent.CurrentTile;

            // The tile is told the object is leaving before it is destroyed, so the tile still
            // sees a live behaviour.
            oldTile.OnTileExit(any.GridBehaviourInstance);
            GameObject.Destroy(any.GridBehaviourInstance.gameObject);

            return oldTile;
        }
        return null;
    }

    public static void PutGridBehaviourIntoTile(GridBehaviour gridBehaviour, Tile targetTile, bool isPlayer, EDirection direction)
    {
        // Without an Agent nothing is moved and the player flag is left unchanged.
        if (gridBehaviour.Agent)
        {
            gridBehaviour.Agent.TeleportAgent(targetTile, direction);
            gridBehaviour.SetIsPlayer(isPlayer);
        }
    }

    private static void RefreshCameraTarget(Any any)
    {
        // Clears every camera target, not only the old one, and then follows the newly created
        // transform.
        MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
        MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(any.GridBehaviourInstance.transform);
    }

    public static GridBehaviour UpdateBehaviour(Any any)
    {
        if (any.GridBehaviourInstance)
        {
            bool focusOnCamera = false;

            foreach (var target in Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.CameraTargets)
            {
                if (target.TargetTransform == any.GridBehaviourInstance.transform)
                {
                    focusOnCamera = true;
                    break;
                }
            }

            // Facing and the player flag are read before the old object is destroyed, because they
            // cannot be read afterwards.
            EDirection prevDirection = any.GridBehaviourInstance.Animator.LookDirection;
            bool prevIsPlayer = any.GridBehaviourInstance.IsPlayer;

            Tile oldTile = TryRemoveAnyResidence(any);
            // Without an Agent there is no tile to respawn on, so nothing is rebuilt and the
            // current instance is returned.
            if (oldTile == null)
                return any.GridBehaviourInstance;

            // Must come before the camera refresh and reparenting below, which read the new
            // instance through any.GridBehaviourInstance.
            var newBehaviour = InstantiateBehaviour(any);
            PutGridBehaviourIntoTile(newBehaviour, oldTile, prevIsPlayer, prevDirection);
           
            if(focusOnCamera)
            {
                RefreshCameraTarget(any);
            }

            if(MonoSingleton<LevelManager>.Instance && 
               MonoSingleton<LevelManager>.Instance.CurrentTileMap)
            {
                Transform propsContainer = MonoSingleton<LevelManager>.Instance.CurrentTileMap.PrefabsContainer.transform;
                any.GridBehaviourInstance.transform.SetParent(propsContainer);
            }
        }

        return any.GridBehaviourInstance;
    }

    private static GridBehaviour InstantiateBehaviour(Any any)
    {
        GridBehaviour behaviour = Object.Instantiate(any.GetWorldPrefab());
        behaviour.Initialize(any);
        any.SetBehaviour(behaviour);

        return behaviour;
    }
} 
