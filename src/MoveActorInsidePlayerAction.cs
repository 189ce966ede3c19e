/*
 * Walks an actor onto the tile the player stands on, then sets it idle facing down and destroys it
 * after m_timeBeforeRemove seconds. RunAction starts the move and records in m_success that it
 * began. OnArrive calls FinishAction, which reads that flag to decide whether to schedule the
 * removal. Every failed check finishes at once with the flag false, so nothing is destroyed.
 */
using UnityEngine;
using DG.Tweening;

public class MoveActorInsidePlayerAction : SingleChoiceAction
{
    [SerializeField]
    private EntityAgent.ESpeed m_speed;
    [SerializeField]
    private ActorData m_targetActor;
    [SerializeField]
    private float m_timeBeforeRemove;

    private Actor m_actor;
    private bool m_success;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        // Reset on every run so that a failure now does not reuse the success of an earlier run.
        m_success = false;
        m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_targetActor);
        if (MonoSingleton<EntityManager>.Instance.PlayerExist && m_actor != null && m_actor.GridBehaviourInstance != null)
        {
            GridBehaviour playerBehavior = MonoSingleton<EntityManager>.Instance.PlayerEntity;
            Tile playerTile = playerBehavior.Agent.CurrentTile;

            if (playerTile != null)
            {
                if (m_actor.GridBehaviourInstance.Agent.MoveToTileVirtual(playerTile, m_speed, OnArrive, true))
                {
                    m_success = true;
                }
                else
                {
                    FinishAction();
                }
            }
            else
            {
                FinishAction();
            }
        }
        else
        {
            FinishAction();
        }
    }

    private void OnArrive(EntityAgent agent)
    {
        FinishAction();
    }

    public override void FinishAction()
    {
        if (m_success)
        {
            Sequence removeSequence = DOTween.Sequence();
            removeSequence.AppendCallback(() => { if (m_actor != null) m_actor.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, EDirection.Down); }).AppendInterval(m_timeBeforeRemove).OnComplete(() => { if (m_actor != null) MonoSingleton<EntityManager>.Instance.DestroyAny(m_actor); }).Play();
        }
        
        // The event chain continues right away; the idle pose and the destruction happen later
        // inside the tween, for example 1.5 seconds after arrival when m_timeBeforeRemove is 1.5.
        base.FinishAction();
    }
}
