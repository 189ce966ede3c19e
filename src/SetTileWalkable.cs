/*
 * Sets the tile that triggered the event walkable or blocked, and makes it ignore collisions
 * exactly when it is walkable; then finishes.
 */
using UnityEngine;

public class SetTileWalkable : SingleChoiceAction
{
    [SerializeField] private bool m_walkable = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        m_actionEvent.TriggeredTile.Walkable = m_walkable;
        m_actionEvent.TriggeredTile.ShouldIgnoreCollisions = m_walkable;

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
