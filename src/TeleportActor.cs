/*
 * Moves the actor fetched or created from its data to a fixed grid cell with a facing direction,
 * by passing its grid behaviour to the level manager's teleport; a null actor is skipped and the
 * action still finishes.
 */
using UnityEngine;

public class TeleportActor : SingleChoiceAction
{
    [SerializeField] private ActorData m_actor = default;
    [SerializeField] private int m_positionX = default;
    [SerializeField] private int m_positionY = default;
    [SerializeField] private EDirection m_direction = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        
        Actor target = EntityManager.Instance.GetOrCreateActor(m_actor);

        if (target != null)
        {
            LevelManager.Instance.TeleportEntity(target.GridBehaviourInstance, new Vector2Int(m_positionX, m_positionY), m_direction);
        }
        else
        {
            // Nothing to do here - Invalid data setup
        }
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
