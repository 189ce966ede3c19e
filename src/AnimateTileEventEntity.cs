/*
 * Plays an animation on the current actor of the event placed at grid point (m_posX, m_posY) and
 * finishes the action when the animation completes. If there is no tile there, no event container
 * or no current actor, the action finishes at once.
 */
using UnityEngine;

public class AnimateTileEventEntity : SingleChoiceAction
{
    [SerializeField] EStates m_animation;
    [SerializeField] int m_posX;
    [SerializeField] int m_posY;
    [SerializeField] EDirection m_direction = EDirection.Down;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        Tile tile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.TileFromGridPoint(new Vector2Int(m_posX, m_posY));
        if(tile != null && tile.EventContainer != null &&tile.ActionEvent.CurrentActor != null)
        {
            tile.ActionEvent.CurrentActor.GridBehaviourInstance.Animator.PlayAnimation(m_animation,m_direction, FinishAction);
        }else
        {
            FinishAction();
        }

    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
