/*
 * Walks an actor along a path to the fixed tile (m_posX, m_posY) with a chosen walk animation,
 * turns it to m_finalDirection on arrival, and finishes. A dead actor, a missing grid object,
 * agent or tile, and a refused move all finish at once. InterruptAction stops the agent mid-path
 * and reports the interrupt as done.
 */
using UnityEngine;

public class MovePathEventEntity : SingleChoiceAction
{
	[SerializeField]
	private int m_posX;
	[SerializeField]
	private int m_posY;
	[SerializeField]
	private EntityAgent.ESpeed m_speed;
	[SerializeField]
	private ActorData m_gridVisualizableData;
	[SerializeField]
	private EStates m_walkingAnimation = EStates.Walk;
	[SerializeField]
	private EDirection m_finalDirection;

	private Actor m_actor;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);

        m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_gridVisualizableData);
		if(m_actor != null && !m_actor.PersistentStats.IsDead)
        {
			// m_posX picks the column and m_posY the row inside it.
			Tile arrival = MonoSingleton<LevelManager>.Instance.CurrentTileMap.m_grid[m_posX].Rows[m_posY];
			if (m_actor != null && arrival != null && m_actor.GridBehaviourInstance != null && m_actor.GridBehaviourInstance.Agent != null)
			{
				if (!m_actor.GridBehaviourInstance.Agent.MoveToTile(arrival, m_speed, OnArrive, true, m_walkingAnimation))
				{
					FinishAction();
				}
			}
			else
			{
				FinishAction();
			}
		}
		else
		{
			FinishAction();
		}
	}

	public override void InterruptAction(System.Action onInterruptFinish)
	{
        base.InterruptAction(onInterruptFinish);
        m_actor.GridBehaviourInstance.Agent.StopAgent();
        InterruptFinish();
	}
	private void OnArrive(EntityAgent agent)
	{
		// Invalid skips the final turn.
		if (m_finalDirection != EDirection.Invalid)
		{
			if (m_actor != null) m_actor.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, m_finalDirection);
		}
		FinishAction();
	}

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
