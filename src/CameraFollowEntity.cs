/*
 * Clears the world camera's targets and tweens the camera over m_cameraFocusTime seconds to the
 * target actor's grid position. When the tween completes, that grid object becomes the camera's
 * follow target and the action ends. The action finishes at once only when no actor is resolved.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFollowEntity : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_target;

    [SerializeField]
    private int m_cameraFocusTime = 2;

    private Actor m_actor;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_target);

        if (m_actor != null)
        {
            MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
            MoveCamera();
            return;
        }

        FinishAction();
    }

    public void MoveCamera()
    {
        Sequence sq = DOTween.Sequence();

        Transform camTransform = MonoSingleton<CameraManager>.Instance.WorldCamera.transform;

        sq.OnComplete(() => OnMovementCompleted());

        // Only x and y come from the actor; the camera keeps its own z depth.
        Vector3 endValue = new Vector3(m_actor.GridBehaviourInstance.transform.position.x, m_actor.GridBehaviourInstance.transform.position.y, MonoSingleton<CameraManager>.Instance.WorldCamera.transform.position.z);

        sq.Append(camTransform.DOMove(endValue, m_cameraFocusTime));

        sq.Play();
    }

    private void OnMovementCompleted()
    {
        // Following starts only once the camera has arrived.
        MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(m_actor.GridBehaviourInstance.transform);
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
