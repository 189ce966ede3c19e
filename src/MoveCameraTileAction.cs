/*
 * Pans the world camera to a grid tile, then snaps back, glides back or stays before finishing.
 * RunAction saves the camera's first target and clears all targets so the camera stops following.
 * MoveCamera tweens to the tile, and OnMovementCompleted picks the ending, checking teleport
 * before the glide back. Only the target saved in m_currentTarget is restored later. With no
 * target at all, the action finishes without moving.
 */
using UnityEngine;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;

public class MoveCameraTileAction : SingleChoiceAction
{
	[SerializeField]
	private int m_cameraFocusTime = 2;
	[SerializeField]
	private bool m_backToOriginalPositionOnFinish = true;
	[SerializeField]
	private Vector2Int m_targetTile;
	[SerializeField]
	private float m_delayUntilBack;
	[SerializeField]
	private bool m_teleportToOriginalPositionOnFinish;
	[SerializeField]
	private ActorData m_newCameraTarget;


	private CameraTarget m_currentTarget;

	public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
	{
        base.RunAction(actionEvent, onActionFinish);

        if (MonoSingleton<CameraManager>.Instance.WorldCamera.CameraTargets.Count < 1)
		{
			FinishAction();
			return;
		}

        m_currentTarget = MonoSingleton<CameraManager>.Instance.WorldCamera.CameraTargets[0]; 
        MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();

        MoveCamera();
	}

	private void MoveCamera()
	{
		Sequence newCameraSequence = DOTween.Sequence();
        newCameraSequence.OnComplete(OnMovementCompleted);
		Transform cameraTransform = MonoSingleton<CameraManager>.Instance.WorldCamera.transform;

		if (MonoSingleton<LevelManager>.Instance == null)
		{
			return;
		}
		if (MonoSingleton<LevelManager>.Instance.CurrentTileMap == null)
		{
			return;
		}

		Tile newCameraTile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(m_targetTile);

		// Keeps the camera's own z, so only x and y move toward the tile.
		Vector3 newTargetPosition = new Vector3(newCameraTile.WorldPosition.x, newCameraTile.WorldPosition.y, MonoSingleton<CameraManager>.Instance.WorldCamera.transform.position.z);
		newCameraSequence.Append(cameraTransform.DOMove(newTargetPosition, m_cameraFocusTime));
		newCameraSequence.Play();
    }

	private void OnMovementCompleted()
	{
		if(m_teleportToOriginalPositionOnFinish)
		{
			Sequence newCameraSequence = DOTween.Sequence();
			// After the delay, one callback makes the camera jump to the saved target and follow
			// it again; the action finishes when this sequence completes.
			newCameraSequence.AppendInterval(m_delayUntilBack);
            newCameraSequence.AppendCallback(()=> {
			MonoSingleton<CameraManager>.Instance.WorldCamera.MoveCameraInstantlyToPosition(m_currentTarget.TargetTransform.position);
            MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(m_currentTarget.TargetTransform, 1, 1, 0, new Vector2()); });
            
			newCameraSequence.OnComplete(()=>
			{
				FinishAction();
			});
            
            newCameraSequence.Play();
		}
		else if (m_backToOriginalPositionOnFinish)
		{
			Sequence newCameraSequence = DOTween.Sequence();
            newCameraSequence.OnComplete(OnMovementToOriginalCompleted);
			Transform cameraTransform = MonoSingleton<CameraManager>.Instance.WorldCamera.transform;
			// The return point is read here, before the delay, so if the target moves during
			// m_delayUntilBack the glide ends where the target was when the first tween finished.
			Vector3 currentCameraPosition = new Vector3(m_currentTarget.TargetTransform.position.x, m_currentTarget.TargetTransform.position.y, MonoSingleton<CameraManager>.Instance.WorldCamera.transform.position.z);
			newCameraSequence.AppendInterval(m_delayUntilBack);
			newCameraSequence.Append(cameraTransform.DOMove(currentCameraPosition, m_cameraFocusTime));
			newCameraSequence.Play();
		}
        else
        {
			// With neither return mode set, the camera stays on the tile and follows the new actor
			// only if one is given.
			if(m_newCameraTarget != null)
            {
				Actor targetActor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_newCameraTarget);
				if (targetActor != null)
				{
					MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(targetActor.GridBehaviourInstance.transform, 1, 1, 0, new Vector2());
				}
			}
			
			FinishAction();
		}
	}

	private void OnMovementToOriginalCompleted()
	{
		MonoSingleton<CameraManager>.Instance.WorldCamera.AddCameraTarget(m_currentTarget.TargetTransform, 1, 1, 0, new Vector2());
		FinishAction();
	}
}
