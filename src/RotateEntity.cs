/*
 * Turns an actor to face m_direction, which defaults to Down, using the idle animation. If the
 * actor, its grid object or its animator is missing, nothing turns, but the action still finishes.
 */
using UnityEngine;

public class RotateEntity : SingleChoiceAction
{
	[SerializeField]
	private ActorData m_gridVisualizableData;
	[SerializeField]
	private EDirection m_direction = EDirection.Down;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);
		Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_gridVisualizableData);
		if (actor != null && actor.GridBehaviourInstance != null && actor.GridBehaviourInstance.Animator != null)
        {
			actor.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, m_direction);
        }
        
        FinishAction();
	}

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
