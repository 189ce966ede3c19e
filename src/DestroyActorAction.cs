/*
 * Looks up the actor for the set data through GetOrCreateActor and destroys it through the entity
 * manager, finishing at once even when no actor is returned.
 */
using UnityEngine;

public class DestroyActorAction : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_actorData;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorData);

        if(actor != null)
        {
            MonoSingleton<EntityManager>.Instance.DestroyAny(actor);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
