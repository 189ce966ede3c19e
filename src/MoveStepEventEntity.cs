/*
 * Moves an actor a fixed number of single tiles in one direction at normal speed, taking one step
 * per arrival callback. It stops early if a step is refused, and in either case the actor is set
 * idle in its current look direction.
 */
using UnityEngine;

public class MoveStepEventEntity : SingleChoiceAction
{
	[SerializeField]
	private ActorData m_entityData;
	[SerializeField]
	private int m_steps;
	[SerializeField]
	private EDirection m_direction;

	private int m_totalSteps;
	private Actor m_actor;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);
		m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_entityData);
		if (m_actor != null && m_actor.GridBehaviourInstance)
		{
			if(m_steps > 0)
            {
				m_totalSteps = m_steps;
				MoveToNextTile();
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

	private void MoveToNextTile()
	{
		// Counts down before each try: with m_steps at 3 the moves leave 2, 1 and 0, and the
		// arrival at 0 ends the action.
		--m_totalSteps;
        if (!m_actor.GridBehaviourInstance.Agent.TryMoveToDirection(m_direction, EntityAgent.ESpeed.Normal, OnArrive))
        {
            m_actor.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, m_actor.GridBehaviourInstance.Animator.LookDirection);
			FinishAction();
        }
    }

	private void OnArrive(EntityAgent agent)
	{
		if(m_totalSteps > 0)
        {
			MoveToNextTile();
        }
        else
        {
			m_actor.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, m_actor.GridBehaviourInstance.Animator.LookDirection);
            FinishAction();
        }
    }

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
