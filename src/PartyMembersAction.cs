/*
 * Adds party members, removes others and then sets the active flag on a third list, in that order,
 * so data that appears in both the add and remove lists ends up removed.
 */
using UnityEngine;

public class PartyMembersAction : SingleChoiceAction
{
	[SerializeField]
	private System.Collections.Generic.List<ActorData> m_actorsToRemove;
	[SerializeField]
	private bool m_addAsActive;
	[SerializeField]
	private System.Collections.Generic.List<ActorData> m_actorsToAdd;

	[SerializeField]
	private System.Collections.Generic.List<ActorData> m_actorsToModifySetActive;
	[SerializeField]
	private bool m_setActive;
	[SerializeField]
	private bool m_forceAddStarterEquipment = true;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
		base.RunAction(actionEvent, onActionFinish);

		foreach (ActorData data in m_actorsToAdd)
        {
			// Every added member gets the same starter equipment and active settings.
			GameUtils.PartyMembers.AddPartyMember(data, m_forceAddStarterEquipment, m_addAsActive);
        }

		foreach (ActorData data in m_actorsToRemove)
        {
			Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(data);
			GameUtils.PartyMembers.RemovePartyMember(actor);
        }

		foreach (ActorData data in m_actorsToModifySetActive)
        {
			// The result is not kept; this call fetches or creates the actor for the data before
			// its flag is changed by ID.
			MonoSingleton<EntityManager>.Instance.GetOrCreateActor(data);
			GameUtils.PartyMembers.SetPartyMemberActive(data.ID, m_setActive);
        }

		FinishAction();
	}

	public override void FinishAction()
	{
		base.FinishAction();
	}
}
