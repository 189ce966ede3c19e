/*
 * Pans the world camera to an actor's grid object as an event step, then makes that object the
 * camera's follow target. RunAction resolves the actor and calls MoveCamera only when it has a
 * grid instance. MoveCamera stores the camera's first target, clears all targets and starts a
 * DOTween move. OnMovementCompleted then adds the new target and ends the action. On every path
 * FinishAction runs once: at once when the actor, its grid instance or the camera is missing,
 * otherwise after the tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFocusEntity : SingleChoiceAction
{
    [SerializeField]
    private ActorData m_gridVisualizableData;

    [SerializeField]
    private int m_cameraFocusTime = 2;

    private Actor m_actor;

    /// <summary>
    /// First camera target found when the move began; it is used to restore following if the
    /// actor's grid instance is gone once the tween ends.
    /// </summary>
    private Com.LuisPedroFonseca.ProCamera2D.CameraTarget m_originalTarget;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_gridVisualizableData);

        if(m_actor != null && m_actor.GridBehaviourInstance != null)
        {
            MoveCamera();
            return;
        }
        
        FinishAction();
    }

    public void MoveCamera()
    {
        if(MonoSingleton<CameraManager>.Instance == null || MonoSingleton<CameraManager>.Instance.WorldCamera == null)
        {
            FinishAction();
            return;
        }

        if(MonoSingleton<CameraManager>.Instance.WorldCamera.CameraTargets.Count > 0)
        {
            m_originalTarget = MonoSingleton<CameraManager>.Instance.WorldCamera.CameraTargets[0];
        }

        // Targets are cleared so target following does not compete with the tween.
        MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();

        Vector3 endValue = GetDestination();

        Transform camTransform = MonoSingleton<CameraManager>.Instance.WorldCamera.transform;

        Sequence sq = DOTween.Sequence();

        // The duration is m_cameraFocusTime seconds, held as an int, so the default move lasts 2
        // seconds.
        sq.Append(camTransform.DOMove(endValue, m_cameraFocusTime));

        sq.OnComplete(() => OnMovementCompleted());

        sq.Play();
    }

    private Vector3 GetDestination()
    {
        if(m_actor.GridBehaviourInstance == null)
        {
            GridBehaviour gridBehaviour = m_actor.GridBehaviourInstance;

            if(gridBehaviour == null)
            {
                return MonoSingleton<CameraManager>.Instance.WorldCamera.transform.position;
            }

            Vector3 actorPosition = new Vector3(gridBehaviour.transform.position.x, gridBehaviour.transform.position.y, MonoSingleton<CameraManager>.Instance.WorldCamera.transform.position.z);

            return actorPosition;
        }

        // Keeps the camera's own z so only x and y change; an actor at (5, 3, 0) with the camera
        // at z -10 gives a destination of (5, 3, -10).
        Vector3 actorPos = new Vector3(m_actor.GridBehaviourInstance.transform.position.x, m_actor.GridBehaviourInstance.transform.position.y, MonoSingleton<CameraManager>.Instance.WorldCamera.transform.position.z);

        return actorPos;
    }

    private void OnMovementCompleted()
    {
        if (MonoSingleton<CameraManager>.Instance != null && MonoSingleton<CameraManager>.Instance.WorldCamera != null)
        {
            // The grid instance is checked again because it may have been removed during the move.
            if (m_actor.GridBehaviourInstance != null)
            {
                MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(m_actor.GridBehaviourInstance.transform);
            }
            else if(m_originalTarget != null)
            {
                MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(m_originalTarget.TargetTransform);
            }
        }
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
