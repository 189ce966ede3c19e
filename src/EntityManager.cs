using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Initializes and destroy all the actors for the grid
/// </summary>
public class EntityManager : MonoSingleton<EntityManager>
{
    /// <summary>
    /// Current player actor
    /// </summary>
    private Actor m_playerActor;

    /// <summary>
    /// Current instances of actors and basics
    /// </summary>
    private Dictionary<string, Any> m_anyInstances = new Dictionary<string, Any>();

    #region Properties

    public System.Collections.Generic.Dictionary<string, Any> AnyInstances { get { return m_anyInstances; } }
    public IEnumerable<Any> GetAnyInstances()
    {
        foreach (var any in m_anyInstances)
        {
            yield return any.Value;
        }
    }

    public Actor PlayerActor { get { return m_playerActor; } }
    /// <summary>
    /// Throws when no player exists; check PlayerExist first.
    /// </summary>
    public GridBehaviour PlayerEntity { get { return m_playerActor.GridBehaviourInstance; } }
    public bool PlayerExist { get { return m_playerActor != null; } }

    #endregion

    /// <summary>
    /// Returns an existing instance of actor on the grid with selected actor data, if none exist null
    /// </summary>
    private Any GetAnyFromInstances(string instanceId)
    {
        // Returns null for an unknown id instead of throwing.
        if (m_anyInstances.ContainsKey(instanceId))
            return m_anyInstances[instanceId];

        return null;
    }
    
    /// <summary>
    /// Returns an existing instance of any, if none exist a new one
    /// </summary>
    public Any GetOrCreateAny(AnyData data)
    {
        Any result = null;

        // Basics are always created fresh; only actors are reused.
        if (data is BasicData)
            result = CreateBasic(data as BasicData);
        else if (data is ActorData)
            result = GetOrCreateActor(data as ActorData);

        return result;
    }

    /// <summary>
    /// Returns a new Basic 
    /// </summary>
    public Basic CreateBasic(BasicData data)
    {
        Basic newBasic = new Basic(data);

        return newBasic;
    }

    /// <summary>
    /// Returns an existing instance of actor with the given id, if none exist a new one
    /// </summary>
    public Actor GetOrCreateActor(string id)
    {
        ActorData data = MonoSingleton<GameDataManager>.Instance.GetActorData(id);

        return GetOrCreateActor(data);
    }

    /// <summary>
    /// Returns a new Item 
    /// </summary>
    public Item CreateItem(ItemData data)
    {
        Item newItem = new Item(data);

        return newItem;
    }

    /// <summary>
    /// Returns an existing instance of actor on the grid with selected actor data, if none exist a new one
    /// </summary>
    public Actor GetOrCreateActor(ActorData actorData)
    {
        // Persistent actors come first, then actors already on the grid, and only then a new
        // actor, so one actor id keeps a single instance.
        Actor result = GameUtils.PersistentActors.GetPersistentActor(actorData.ID);

        if (result == null)
            result = GetAnyFromInstances(actorData.ID) as Actor;

        if (result == null)
        {
            result = new Actor(actorData);
        }

        return result;
    }

    /// <summary>
    /// Creates an instance on grid of the chosen Any related with the actorData
    /// </summary>
    public Any InstantiateAny(AnyData anyData, Tile spawnTile, EDirection direction)
    {
        if (anyData is ActorData)
        {
            return InstantiateActor(anyData as ActorData, spawnTile, direction);
        }
        else if (anyData is BasicData)
        {
            return InstantiateBasic(anyData as BasicData, spawnTile, direction);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Creates an instance on grid of the chosen basic with selected data
    /// </summary>
    public Basic InstantiateBasic(BasicData basicData, Tile spawnTile, EDirection basicDirection)
    {
        Basic basicInstance = CreateBasic(basicData);
        if (basicInstance == null)
            return null;

        GridBehaviour newGridBehaviour = Instantiate(basicInstance.GetWorldPrefab());
        newGridBehaviour.Initialize(basicInstance);
        newGridBehaviour.Agent.TeleportAgent(spawnTile, basicDirection);

        basicInstance.SetBehaviour(newGridBehaviour);

        // Add throws if the instance id is already registered.
        m_anyInstances.Add(basicInstance.InstanceID, basicInstance);

        return basicInstance;
    }

    /// <summary>
    /// Creates an instance on grid of the chosen actor with selected data
    /// </summary>
    public Actor InstantiateActor(ActorData actorData, Tile spawnTile, EDirection actorDirection)
    {
        Actor actorInstance = GetOrCreateActor(actorData);
        
        if (actorInstance == null)
            return null;

        // Expected to set GridBehaviourInstance, which the teleport on the next line dereferences.
        BehaviourFactory.CreateBehaviour(actorInstance);
        
        actorInstance.GridBehaviourInstance.Agent.TeleportAgent(spawnTile, actorDirection);

        // An actor reused from the grid keeps its instance id, so instantiating it again while
        // registered throws here.
        m_anyInstances.Add(actorInstance.InstanceID, actorInstance);

        // Only in the world state are actors parented under the current tile map's prefab
        // container.
        if (MonoSingleton<GameStateManager>.Instance.CurrentStateType == GameStateManager.EGameState.WorldState)
        {
            var goInitialParent = MonoSingleton<LevelManager>.Instance.CurrentTileMap.PrefabsContainer;
            if (actorInstance.GridBehaviourInstance != null)
            {
                actorInstance.GridBehaviourInstance.transform.SetParent(goInitialParent.transform);
            }
        }

        return actorInstance;
    }


    /// <summary>
    /// Creates an instance and sets it as player on grid of the chosen actor with selected data
    /// </summary>
    public Actor InstantiatePlayer(ActorData actorData, Tile spawnTile, EDirection actorDirection)
    {
        // Only one player; the old one is destroyed and unregistered before the new one spawns.
        if (m_playerActor != null)
        {
            DestroyPlayer();
        }

        Actor actorInstance = InstantiateActor(actorData, spawnTile, actorDirection);
        SetActorAsPlayer(actorInstance);
        
        return m_playerActor;
    }

    /// <summary>
    /// Sets the receveid actor to control when a player is required
    /// </summary>
    public void SetActorAsPlayer(Actor actor)
    {
        m_playerActor = actor;
        // Stopping the agent drops any movement it had, so the actor is under player control from
        // a standstill.
        m_playerActor.GridBehaviourInstance.Agent.StopAgent();
        m_playerActor.CanMoveOnGrid = true;
        m_playerActor.GridBehaviourInstance.SetIsPlayer(true);
    }

    /// <summary>
    /// Destroys the player actor
    /// </summary>
    public void DestroyPlayer()
    {
        DestroyAny(m_playerActor);
        m_playerActor = null;
    }

    /// <summary>
    /// Destroy selected any instance
    /// </summary>
    public void DestroyAny(Any any)
    {
        if (m_anyInstances.ContainsKey(any.InstanceID))
        {
            m_anyInstances.Remove(any.InstanceID);
        }

        if (any.GridBehaviourInstance)
        {
            // Leaving the tile first clears its occupancy before the object is destroyed.
            if(any.GridBehaviourInstance.Agent.CurrentTile != null)
                any.GridBehaviourInstance.Agent.CurrentTile.OnTileExit(any.GridBehaviourInstance);

            Destroy(any.GridBehaviourInstance.gameObject);
        }
    }

    public void DestroyAllEntities()
    {
        // Copied because DestroyAny removes entries from the dictionary while it is iterated.
        List<Any> anyInstances = new List<Any>(m_anyInstances.Values);

        foreach (var anyInstance in anyInstances)
        {
            DestroyAny(anyInstance);
        }

        m_anyInstances = new Dictionary<string, Any>();
        m_playerActor = null;
    }
}
