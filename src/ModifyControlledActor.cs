/*
 * Makes the actor built from m_targetActor the player-controlled one, but only when it has a grid
 * object; otherwise the action just finishes.
 */
using UnityEngine;

public class ModifyControlledActor : SingleChoiceAction
{
	[SerializeField]
	private ActorData m_targetActor;
	
	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);

        Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_targetActor);

        if (actor.GridBehaviourInstance != null) MonoSingleton<EntityManager>.Instance.SetActorAsPlayer(actor);

        FinishAction();
	}

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
