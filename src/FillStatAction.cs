/*
 * Adds int.MaxValue to one persistent stat of the target actor, passing true as AddToStat's third
 * argument, and finishes at once.
 */
using UnityEngine;

public class FillStatAction : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_target;

    [SerializeField]
    private string m_statID;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        // Retrieve the target based on the ID.
        Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_target);

        // No actor means no change.
        if(actor != null)
        {
            actor.PersistentStats.AddToStat(m_statID, int.MaxValue, true);
        }

        FinishAction();
    }
}
