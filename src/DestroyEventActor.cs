/*
 * Destroys the actor that is running the current event, if there is one, then finishes the action
 * at once.
 */
using UnityEngine;

public class DestroyEventActor : SingleChoiceAction
{
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Any currentAny = actionEvent.CurrentActor;

        if(currentAny != null)
        {
            MonoSingleton<EntityManager>.Instance.DestroyAny(currentAny);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
