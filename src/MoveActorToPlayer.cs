/*
 * Walks an actor to the tile beside the player on the side the actor comes from, then turns it to
 * face the player. RunAction picks that side and the facing, stores the facing in m_finalDirection
 * for OnArrive, and starts the move. OnArrive sets the idle pose and finishes. A missing player or
 * grid object, a missing side tile or a refused move ends the action without moving.
 */
using UnityEngine;

public class MoveActorToPlayer : SingleChoiceAction
{
	[SerializeField]
	private EntityAgent.ESpeed m_speed;
	[SerializeField]
	private ActorData m_actorData;

	private EDirection m_finalDirection;
	private Actor m_actor;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);
		m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorData);
		if (MonoSingleton<EntityManager>.Instance.PlayerExist && m_actor.GridBehaviourInstance)
		{
			GridBehaviour playerBehavior = MonoSingleton<EntityManager>.Instance.PlayerEntity;
			Tile playerTile = playerBehavior.Agent.CurrentTile;
			Tile actorTile = m_actor.GridBehaviourInstance.Agent.CurrentTile;
			Tile leftOrRightTile = null;

			int leftOrRightTilePosition= 0;
			// Example: a player at (5,3) and an actor at (2,3) give target (4,3) facing Right,
			// while an actor at (8,3) gives target (6,3) facing Left. An actor in the same column
			// as the player goes to the left side.
			if (playerTile.GridPosition.x >= actorTile.GridPosition.x)
			{
				m_finalDirection = EDirection.Right;
				leftOrRightTilePosition = playerTile.GridPosition.x - 1;
				// A player in the first column has no tile on the left, so the lookup gives null and
				// the step ends without moving the actor.
				leftOrRightTile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(new Vector2Int(leftOrRightTilePosition, playerTile.GridPosition.y));
			}
			else
			{
				m_finalDirection = EDirection.Left;
				leftOrRightTilePosition = playerTile.GridPosition.x + 1;
				leftOrRightTile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.m_grid[leftOrRightTilePosition].Rows[playerTile.GridPosition.y];
			}

			if (leftOrRightTile!= null)
			{

                if (!m_actor.GridBehaviourInstance.Agent.MoveToTile(leftOrRightTile, m_speed, OnArrive, true))
                {
					FinishAction();
                }
			}
			else
            {
				FinishAction();
            }

		}
		else {
		
			FinishAction();
		}

	}
	private void OnArrive(EntityAgent agent)
	{
        if (m_finalDirection != EDirection.Invalid)
        {
            if(m_actor != null)
				m_actor.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, this.m_finalDirection, null);
        }
		FinishAction();
	}

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
