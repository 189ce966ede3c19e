/*
 * Sets the tile at a fixed grid position on the current tile map walkable or blocked, with
 * collisions ignored exactly when walkable; a missing manager, map or grid, or an out-of-range
 * position, ends the action without a change.
 */
using UnityEngine;

public class UnlockTileAtPosAction : SingleChoiceAction
{
    [SerializeField] private int m_posX = default;
    [SerializeField] private int m_posY = default;
    [SerializeField] private bool m_walkable = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if (LevelManager.Instance == null || LevelManager.Instance.CurrentTileMap == null || LevelManager.Instance.CurrentTileMap.m_grid == null)
        {
            FinishAction();
            return;
        }

        // Valid positions run from 0 to size minus 1 on each axis: a 10 by 8 grid accepts X 0 to 9
        // and Y 0 to 7.
        if (LevelManager.Instance.CurrentTileMap.m_gridSizeX <= m_posX ||
            LevelManager.Instance.CurrentTileMap.m_gridSizeY <= m_posY || m_posX < 0 || m_posY < 0 )
        {
            FinishAction();
            return;
        }

        Tile targetTile = LevelManager.Instance.CurrentTileMap.m_grid[m_posX].Rows[m_posY];

        if (targetTile != null)
        {
            targetTile.Walkable = m_walkable;
            targetTile.ShouldIgnoreCollisions = m_walkable;
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    } 
}
