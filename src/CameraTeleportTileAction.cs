/*
 * Snaps the world camera instantly to the world position of a tile found from a grid coordinate,
 * after clearing its follow targets; a missing tile leaves the camera unchanged.
 */
using UnityEngine;

public class CameraTeleportTileAction : SingleChoiceAction
{
    [SerializeField]
    private Vector2Int m_targetTile;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Tile tile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(m_targetTile);

        if(tile != null)
        {
            MonoSingleton<CameraManager>.Instance.WorldCamera.RemoveAllCameraTargets();
            MonoSingleton<CameraManager>.Instance.WorldCamera.MoveCameraInstantlyToPosition(tile.WorldPosition);
        }

        // Finishes whether or not the tile exists.
        FinishAction();
    }
}
