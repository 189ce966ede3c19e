/*
 * Walks the acting AI entity to a fixed grid tile of the current tile map at a configured speed
 * and walking animation, then optionally plays Idle facing m_finalDirection and finishes. If the
 * entity is dead, the tile is missing or MoveToTile returns false, the action finishes
 * immediately. Interrupting stops the agent and reports the interrupt as finished.
 */
using UnityEngine;

public class AIMovePathEventEntity : SingleChoiceAction
{
    [SerializeField] int m_posX;
    [SerializeField] int m_posY;
    [SerializeField] EntityAgent.ESpeed m_speed;
    [SerializeField] private EDirection m_finalDirection;
    [SerializeField] EStates m_walkingAnimation = EStates.Walk;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent,onActionFinish);

        if(! m_actionEvent.AIActor.PersistentStats.IsDead)
        {
            // The grid is indexed by m_posX first, then by m_posY within that entry's Rows.
            Tile tile = MonoSingleton<LevelManager>.Instance.CurrentTileMap.m_grid[m_posX].Rows[m_posY];
            if(
                m_actionEvent.AIActor != null &&
                tile != null &&
                m_actionEvent.AIActor.GridBehaviourInstance.Agent.MoveToTile(tile, m_speed, OnArrive, true, m_walkingAnimation))
                return;
        }
        FinishAction();
    }

    public override void InterruptAction(System.Action onInterruptFinish)
    {
        base.InterruptAction(onInterruptFinish);
        m_actionEvent.AIActor.GridBehaviourInstance.Agent.StopAgent();
        InterruptFinish();
    }

    private void OnArrive(EntityAgent agent)
    {
        // With EDirection.None no Idle animation is played on arrival.
        if(m_finalDirection != EDirection.None && m_actionEvent.AIActor != null)
        {
            m_actionEvent.AIActor.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, m_finalDirection);
        }
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
