/*
 * Changes an actor's persistent "hp" and "morale" stats from serialized values, handing each value
 * with its override flag to the stat method, and finishes at once.
 */
using UnityEngine;

public class ModifyActorStat : SingleChoiceAction
{
	[SerializeField]
	private ActorData m_actorData;
	[SerializeField]
	private bool m_overrideHPValue;
	[SerializeField]
	private int m_hp;
	[SerializeField]
	private bool m_overrideMoraleValue;
	[SerializeField]
	private int m_morale;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);
		Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorData);
		if (actor != null)
		{
            // Both stats are always sent, even when a value is 0 and its flag is off.
            actor.PersistentStats.AddToStat("hp", m_hp, m_overrideHPValue);
			actor.PersistentStats.AddToStat("morale", m_morale, m_overrideMoraleValue);
		}
		
		FinishAction();
	}

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
