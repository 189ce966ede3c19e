using UnityEngine;

/// <summary>
/// Snaps the camera to an actor's position with no tween.
/// </summary>
public class CameraTeleportAction : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_target;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_target);

        // An actor that is not on the map has no position to snap to, so the action just ends.
        if(actor != null && actor.GridBehaviourInstance != null)
        {
            // Without a camera manager this returns before FinishAction, so the event chain is not
            // resumed from here.
            if (MonoSingleton<CameraManager>.Instance == null)
            {
                return;
            }

            MonoSingleton<CameraManager>.Instance.WorldCamera.MoveCameraInstantlyToPosition(actor.GridBehaviourInstance.transform.position);

            FinishAction();
            return;
        }

        FinishAction();
    }
}
