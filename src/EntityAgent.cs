/*
 * Moves a grid entity between tiles, either one neighbouring step at a time (m_nextTile) or along
 * a found path (m_path). Starting a move reserves the target tile with AddResident and sets the
 * move timer and walking animation. FixedUpdate then interpolates the position each tick with
 * TimeManager's delta time. On reaching a tile, TileChanged leaves the old tile, records the new
 * grid position, sets the sprite sort order and enters the new tile. StopAgent clears both
 * movement modes and runs the arrival callback, and a new move can only start while neither mode
 * is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EntityAgent : MonoBehaviour
{
    /// <summary>
    /// Seconds to cross one tile at each ESpeed; GetMoveTime picks among them.
    /// </summary>
    [SerializeField] public float m_moveTimeSlow = 0.5f;
    [SerializeField] public float m_moveTime = 0.25f;
    [SerializeField] public float m_moveTimeFast = 0.1f;

    EntityAgent.ESpeed m_speed = EntityAgent.ESpeed.Normal;
    GridBehaviour m_entity;

    Tile m_currentTile;
    Tile m_nextTile;
    /// <summary>
    /// Set by UpdateSpeed so the next movement tick skips the early-arrival check, because the lerp
    /// origin was just reset; every movement tick clears it.
    /// </summary>
    bool m_speedUpdated = false;

    List<Tile> m_path;
    /// <summary>
    /// Index into m_path of the tile being approached; it starts at 0 and StopAgent resets it to 0,
    /// which the path moves rely on.
    /// </summary>
    int currentNode = 0;

    float m_currentMoveTime;
    float m_totalMoveTime;
    Vector2 m_originPos;
    float m_speedUnits;

    System.Action<EntityAgent> m_onArrive = null;

    EStates m_walkingAnimation = EStates.Walk;

    public enum ESpeed
    {
        Slow = 0, 
        Normal = 1,
        Fast = 2
    }

    bool m_holdAgent = false;
    public System.Action<int> OnLayerOrderChanged;

    public ESpeed Speed
    {
        get { return m_speed; }
        set { m_speed = value; }
    }

    public GridBehaviour Entity
    {
        set { m_entity = value; }
    }

    public Tile CurrentTile
    {
        get { return this.m_currentTile; }
        set { m_currentTile = value; }
    }

    public Vector2 Position
    {
        get { return transform.position; }
    }

    public bool IsMoving
    {
        // A single step and a path are the two movement modes; while either is set, new move
        // requests are refused.
        get { return m_nextTile != null || m_path != null; }
    }

    public bool IsHold
    {
        // While held, FixedUpdate does nothing, freezing the agent mid-step without losing its
        // progress; a move started with forceMove clears the hold.
        get { return m_holdAgent; }
        set { m_holdAgent = value; }
    }

    private void Awake()
    {
        m_entity = GetComponent<GridBehaviour>();
    }

    private void FixedUpdate()
    {
        if(IsHold)
        {
            return;
        }

        // A pending single step takes precedence; a path only advances while no step is pending.
        if (m_nextTile != null)
        {
            ExecutePerTileMovement();
        }
        else if (m_path != null && m_path.Count > 0)
        {
            ExecutePathfindingMovement();
        }
    }

    /// <summary>
    /// Rescales only the current single-tile step. The lerp restarts from the present position with
    /// the time left for the remaining fraction; for example, halfway across at Normal gives 0.25 *
    /// 0.5 = 0.125s. It does nothing for path moves or for a step that has already released its
    /// tile, and the speed argument is not stored in m_speed.
    /// </summary>
    public void UpdateSpeed(ESpeed speed)
    {
        if(m_nextTile == null || m_currentTile == null)
        {
            return;
        }

        m_originPos = Position;
        m_currentMoveTime = 0f;
        float distanceBetweenTiles = Vector2.Distance(m_currentTile.WorldPosition, m_nextTile.WorldPosition);
        float distanceFromCurrentTile = Vector2.Distance(Position, m_currentTile.WorldPosition);
        float ratioLeft = (distanceBetweenTiles - distanceFromCurrentTile) / distanceBetweenTiles;
        m_totalMoveTime = GetMoveTime(speed) * ratioLeft;
        m_speedUpdated = true;
    }

    private float GetMoveTime(ESpeed speed)
    {
        switch(speed)
        {
            case ESpeed.Slow: return m_moveTimeSlow;
            case ESpeed.Normal: return m_moveTime;
            case ESpeed.Fast: return m_moveTimeFast;
        }
        // Any value outside the three cases falls back to the Normal time.
        return m_moveTime;
    }

    private void ExecutePerTileMovement()
    {
        Tile destinationTile = m_nextTile;

        if (m_currentMoveTime < m_totalMoveTime)
        {
            Vector2 beginPos = transform.position;
            m_currentMoveTime += TimeManager.Instance.DeltaTime;
            // Vector3.Lerp clamps its factor to 0..1, so the tick that uses up the time lands
            // exactly on the tile centre.
            transform.position = Vector3.Lerp(m_originPos, destinationTile.WorldPosition, m_currentMoveTime / m_totalMoveTime);
            Vector2 endPos = transform.position;
            float distanceMoved = Vector2.Distance(beginPos, endPos);
            float distanceToDestination = Vector2.Distance(Position, destinationTile.WorldPosition);

            if (m_currentMoveTime >= m_totalMoveTime)
            {
                TileChanged(destinationTile);
                StopAgent();
            }
            else if (distanceToDestination < distanceMoved * 0.8 && !m_speedUpdated)
            {
                TileChanged(destinationTile);
                StopAgent();
            }

            // Cleared every tick, so a speed change suppresses the early-arrival check only once.
            m_speedUpdated = false;
        }
    }

    private void ExecutePathfindingMovement()
    {
        if (currentNode < m_path.Count)
        {
            Tile destinationTile = m_path[currentNode];

            if (m_currentMoveTime < m_totalMoveTime)
            {
                Vector2 beginPos = transform.position;
                m_currentMoveTime += TimeManager.Instance.DeltaTime;
                transform.position = Vector3.Lerp(m_originPos, destinationTile.WorldPosition, m_currentMoveTime / m_totalMoveTime);
                Vector2 endPos = transform.position;
                float distanceMoved = Vector2.Distance(beginPos, endPos);
                float distanceToDestination = Vector2.Distance(Position, destinationTile.WorldPosition);

                if (m_currentMoveTime >= m_totalMoveTime)
                {
                    MoveToNextNode();
                }
                else if(distanceToDestination < distanceMoved * 0.8 && !m_speedUpdated)
                {
                    MoveToNextNode();
                }

                m_speedUpdated = false;
            }
        }
        else
        {
            // When every node has been reached the path ends: StopAgent runs the arrival callback
            // first, and the idle animation is played after it.
            StopAgent();
            m_entity.Animator.PlayAnimation(EStates.Idle, m_entity.Animator.LookDirection);
        }
    }

    private void MoveToNextNode()
    {
        Tile toDestinationTile = m_path[currentNode];
        // Entering the reached tile first makes it m_currentTile, which GetNextTileDirection below
        // compares against to face the next node.
        TileChanged(toDestinationTile);                
        currentNode++;

        if (currentNode < m_path.Count)
        {
            m_entity.Animator.PlayAnimation(m_walkingAnimation, this.GetNextTileDirection(m_path[currentNode]));
            // The next node is reserved as soon as the agent heads for it, not on arrival.
            m_path[currentNode].AddResident(m_entity);
        }

        m_currentMoveTime = 0f;
        m_originPos = Position;
        // Each node restarts the lerp from the current position with a full tile time at m_speed.
        m_totalMoveTime = GetMoveTime(m_speed);
    }

    public void TeleportAgent(Tile tile, EDirection direction = EDirection.None)
    {
        // Teleporting onto the tile already held does nothing, not even the idle animation.
        if(m_currentTile != null && m_currentTile == tile)
        {
            return;
        }

        if (!tile.Walkable && m_entity.RuntimeEntity.CanMoveOnGrid && m_entity.RuntimeEntity is Actor actor)
        {

        }

        if (m_entity.Agent.CurrentTile != null)
        {
            m_entity.Agent.CurrentTile.OnTileExit(m_entity);
        }

        transform.position = tile.WorldPosition;

        if (m_entity.Animator)
        {
            m_entity.Animator.PlayAnimation(EStates.Idle, direction);
        }

        // If the tile refuses residency, the agent still takes its position and sort order, but
        // does not fire OnTileEnter, and it never releases that tile's resident when it leaves.
        if (tile.AddResident(m_entity))
        {
            TileChanged(tile);
        }
        else
        {
            TileChangedWithoutResidency(tile);
        }
    }

    private void SetCurrentTile(Tile tile)
    {
        m_currentTile = tile;
        // Copies the tile's grid coordinates onto the runtime entity so both stay in step.
        m_entity.RuntimeEntity.PlayerGridPosition = tile.GridPosition;
    }

    private void TileChanged(Tile newTile)
    {
        if (m_currentTile != null)
        {
            m_currentTile.OnTileExit(m_entity);
        }

        SetCurrentTile(newTile);

        if (m_entity.Animator)
        {
            // Sorting by the negative row draws rows higher on the grid behind lower ones: row 3
            // gets order -3 and row 1 gets -1, which renders in front. This only happens when an
            // animator is present.
            m_entity.Animator.SpriteRendererComponent.sortingOrder = -newTile.GridPosition.y;
            OnLayerOrderChanged.SafeInvoke(-newTile.GridPosition.y);
        }

        // OnTileEnter runs last, after the grid position and sort order are updated.
        newTile.OnTileEnter(m_entity, newTile);
    }

    private void TileChangedWithoutResidency(Tile newTile)
    {
        SetCurrentTile(newTile);

        if (m_entity.Animator)
        {
            m_entity.Animator.SpriteRendererComponent.sortingOrder = -newTile.GridPosition.y;
            OnLayerOrderChanged.SafeInvoke(-newTile.GridPosition.y);
        }
    }

    public void StopAgent()
    {
        m_nextTile = null;
        m_path = null;
        currentNode = 0;

        // The callback is taken and cleared before it is invoked, and the movement fields are
        // already reset, so it can start a new move with its own callback without that callback
        // being wiped.
        if (m_onArrive != null)
        {
            System.Action<EntityAgent> onArrive = m_onArrive;
            m_onArrive = null;
            onArrive.Invoke(this);
        }
    }

    public bool MoveToTile(Tile nextTile, ESpeed speed, Action<EntityAgent> onArrive = null, bool forceMove = false, EStates walkingAnimation = EStates.Walk)
    {
        // Speed is stored even when the request is refused below.
        m_speed = speed;

        if (IsMoving)
        {
            return false;
        }

        if (nextTile != null && nextTile.Walkable)
        {
            m_path = PathfindingManager.Instance.FindPath(CurrentTile, nextTile);

            // Needs at least two path tiles. Movement starts toward m_path[0], which is reserved
            // and faced here, because currentNode is 0 at this point.
            if (m_path != null && m_path.Count > 1)
            {
                m_path[0].AddResident(m_entity);
                m_onArrive = onArrive;
                m_currentMoveTime = 0f;
                m_originPos = Position;
                m_walkingAnimation = walkingAnimation;
                m_entity.Animator.PlayAnimation(m_walkingAnimation, GetNextTileDirection(m_path[currentNode]));
                m_totalMoveTime = GetMoveTime(m_speed);

                if (forceMove)
                {
                    m_entity.Agent.IsHold = false;
                }

                return true;
            }
        }

        return false;
    }

    public bool MoveToTileVirtual(Tile nextTile, ESpeed speed, Action<EntityAgent> onArrive = null, bool forceMove = false, EStates walkingAnimation = EStates.Walk)
    {
        m_speed = speed;

        if (IsMoving)
        {
            return false;
        }

        if (nextTile != null)
        {
            // Unlike MoveToTile, the target need not be walkable, the unsafe path search is used,
            // a one-tile path is accepted and m_path[0] is not reserved as a resident.
            m_path = PathfindingManager.Instance.FindPathUnsafe(CurrentTile, nextTile);

            if (m_path != null && m_path.Count > 0)
            {
                m_onArrive = onArrive;
                m_currentMoveTime = 0f;
                m_originPos = Position;
                m_walkingAnimation = walkingAnimation;
                m_entity.Animator.PlayAnimation(m_walkingAnimation, GetNextTileDirection(m_path[currentNode]));
                m_totalMoveTime = GetMoveTime(m_speed);

                if (forceMove)
                {
                    m_entity.Agent.IsHold = false;
                }

                return true;
            }
        }

        return false;
    }

    public EDirection GetNextTileDirection(Tile nextTile)
    {
        // Vertical difference is checked before horizontal, so a diagonal neighbour such as (1, 1)
        // seen from (0, 0) gives Up; the same cell gives None.
        if(nextTile.GridPosition.y > m_currentTile.GridPosition.y)
        {
            return EDirection.Up;
        }
        if (nextTile.GridPosition.y < m_currentTile.GridPosition.y)
        {
            return EDirection.Down;
        }
        if (nextTile.GridPosition.x < m_currentTile.GridPosition.x)
        {
            return EDirection.Left;
        }
        if (nextTile.GridPosition.x > m_currentTile.GridPosition.x)
        {
            return EDirection.Right;
        }

        return EDirection.None;
    }

    public bool TryMoveToDirection(EDirection direction, EntityAgent.ESpeed speed, System.Action<EntityAgent> onArrive = null, bool forceMove = false, bool exitCurrentTile = false, EStates walkingAnimation = EStates.Walk)
    {
        // None is rejected along with busy agents, since it would target the current tile.
        if (this.IsMoving || direction == EDirection.None)
        {
            return false;
        }

        m_speed = speed;

        Tile currentTile = m_currentTile;

        // The neighbour one cell away; for example, Left from (4, 2) targets (3, 2).
        Vector2Int targetTileVector = GetTargetDirectionVector(direction, currentTile);
        Tile nextTile = LevelManager.Instance.CurrentTileMap.GetNextTile(targetTileVector);
        bool walkable = false;

        if (nextTile != null)
        {
            bool sidesOpen = CanMoveToTile(direction, currentTile, nextTile);
            // Because && binds before ||, a tile that ignores collisions still needs open
            // sides to pass, since walkable is recomputed with sidesOpen below.
            bool canStep = nextTile.Walkable && sidesOpen || nextTile.ShouldIgnoreCollisions;
            walkable = sidesOpen && canStep;
        }

        if (walkable)
        {
            if (forceMove)
            {
                m_entity.Agent.IsHold = false;
            }

            // Leaving the tile at the start of the step clears m_currentTile, so TileChanged on
            // arrival has no old tile to exit and UpdateSpeed ignores this step.
            if (exitCurrentTile && m_currentTile != null)
            {
                this.m_currentTile.OnTileExit(m_entity);
                this.m_currentTile = null;
            }

            this.MoveToNextTile(nextTile, onArrive);
            m_walkingAnimation = walkingAnimation;
            m_entity.Animator.PlayAnimation(m_walkingAnimation, direction);
            return true;
        }

        // A blocked move still turns the entity to face the direction, using the idle animation.
        m_entity.Animator.PlayAnimation(EStates.Idle, direction);
        return false;
    }

    private Vector2Int GetTargetDirectionVector(EDirection direction, Tile currentTile)
    {
        switch (direction)
        {
            case EDirection.None:
                return new Vector2Int(currentTile.GridPosition.x, currentTile.GridPosition.y);
            case EDirection.Up:
                return new Vector2Int(currentTile.GridPosition.x, currentTile.GridPosition.y + 1);
            case EDirection.Down:
                return new Vector2Int(currentTile.GridPosition.x, currentTile.GridPosition.y - 1);
            case EDirection.Left:
                return new Vector2Int(currentTile.GridPosition.x - 1, currentTile.GridPosition.y);
            case EDirection.Right:
                return new Vector2Int(currentTile.GridPosition.x + 1, currentTile.GridPosition.y);
        }
        return new Vector2Int(currentTile.GridPosition.x, currentTile.GridPosition.y);
    }

    private bool CanMoveToTile(EDirection direction, Tile currentTile, Tile nextTile)
    {
        // A move is blocked by the current tile's locked side facing the move or by the next
        // tile's opposite side: going Up fails if the current tile locks Up or the next locks
        // Down. Sides are tested as bit masks, so one tile can lock several sides.
        switch (direction)
        {
            case EDirection.Up:
                if ((currentTile.SideLocked & ESideLocking.Up) == ESideLocking.Up)
                {
                    return false;
                }
                if ((nextTile.SideLocked & ESideLocking.Down) == ESideLocking.Down)
                {
                    return false;
                }
                break;
            case EDirection.Down:
                if ((currentTile.SideLocked & ESideLocking.Down) == ESideLocking.Down)
                {
                    return false;
                }
                if ((nextTile.SideLocked & ESideLocking.Up) == ESideLocking.Up)
                {
                    return false;
                }
                break;
            case EDirection.Left:
                if ((currentTile.SideLocked & ESideLocking.Left) == ESideLocking.Left)
                {
                    return false;
                }
                if ((nextTile.SideLocked & ESideLocking.Right) == ESideLocking.Right)
                {
                    return false;
                }
                break;
            case EDirection.Right:
                if ((currentTile.SideLocked & ESideLocking.Right) == ESideLocking.Right)
                {
                    return false;
                }
                if ((nextTile.SideLocked & ESideLocking.Left) == ESideLocking.Left)
                {
                    return false;
                }
                break;
        }
        // None and any other direction pass without a side check.
        return true;
    }

    private void MoveToNextTile(Tile nextTile, Action<EntityAgent> onArrive = null)
    {
        m_originPos = Position;
        m_currentMoveTime = 0f;
        m_totalMoveTime = GetMoveTime(m_speed);
        m_onArrive = onArrive;
        m_nextTile = nextTile;
        // The target is reserved as a resident at the start of the step, before the agent arrives.
        m_nextTile.AddResident(m_entity);
    }

}
