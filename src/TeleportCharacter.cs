/*
 * Asks the level manager to teleport its character to a fixed grid cell built from the two
 * serialized integers, facing the set direction, then finishes.
 */
using UnityEngine;

public class TeleportCharacter : SingleChoiceAction
{
    [SerializeField] private int m_positionX = default;
    [SerializeField] private int m_positionY = default;
    [SerializeField] private EDirection m_direction = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        
        LevelManager.Instance.TeleportCharacter(new Vector2Int(m_positionX, m_positionY), m_direction);

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
