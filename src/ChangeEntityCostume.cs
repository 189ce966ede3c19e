/*
 * Swaps an actor's costume and keeps the ActionEvent on its grid instance across the swap. When
 * the actor is playable, it also refreshes the morale HUD icons.
 */
using UnityEngine;

public class ChangeEntityCostume : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_actorData;

    [SerializeField]
    private CostumeData m_costume;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorData);

        if(actor != null)
        {
            // The event is read before SetNewActorCostume and written back after it, so the grid
            // object's event binding survives the change; it stays null when the actor has no grid
            // instance.
            ActionEvent currentActionEvent = null;

            if(actor.GridBehaviourInstance != null)
            {
                currentActionEvent = actor.GridBehaviourInstance.ActionEvent;
            }

            actor.SetNewActorCostume(m_costume);

            if(currentActionEvent != null)
            {
                actor.GridBehaviourInstance.ActionEvent = currentActionEvent;
            }

            if(actor.ConcreteData.IsPlayableActor)
            {
                MoraleView moraleView = MonoSingleton<UIManager>.Instance.GetView<MoraleView>(ViewType.MoraleHud);
                moraleView.UpdateMoraleIcons();
            }
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }


}
