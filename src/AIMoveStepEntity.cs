/*
 * Moves the acting AI entity m_steps tiles in m_direction at normal speed, one tile per move; on
 * the last arrival it plays Idle in its current look direction and finishes. OnArrive chains the
 * steps, starting the next move while steps remain. A blocked move plays Idle and retries every
 * two seconds without using up a step. A dead entity, a missing grid behaviour or a non-positive
 * m_steps finishes the action at once. Interrupting stops any retry and, if the agent is still
 * moving, speeds it up so that the pending arrival reports the interrupt.
 */
using System;
using System.Collections;
using UnityEngine;

public class AIMoveStepEntity : SingleChoiceAction
{
    [SerializeField] int m_steps;
    [SerializeField] EDirection m_direction;
    /// <summary>
    /// Steps still to start, reset from m_steps on each run.
    /// </summary>
    private int m_totalSteps;
    private Actor m_entity;
    private Coroutine m_currentRoutine;
    /// <summary>
    /// Set by InterruptAction so that the pending OnArrive reports the interrupt instead of moving
    /// on.
    /// </summary>
    private bool m_isBeingInterrupted;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent,onActionFinish);
        m_isBeingInterrupted = false;
        m_entity = actionEvent.AIActor;
        // The bool check uses Unity's object check, so a destroyed grid behaviour counts as
        // missing.
        if(m_entity != null && m_entity.GridBehaviourInstance)
        {
            if(m_steps > 0)
            {
                m_totalSteps = m_steps;
                MoveToNextTile();
            }else
            {
                FinishAction();
            }
        }else
        {
            FinishAction();
        }
    }

    void MoveToNextTile()
    {
        if(! m_actionEvent.AIActor.PersistentStats.IsDead)
        {
            if(!m_entity.GridBehaviourInstance.Agent.TryMoveToDirection(m_direction, EntityAgent.ESpeed.Normal, OnArrive, false, false, EStates.Walk))
            {
                m_entity.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, m_entity.GridBehaviourInstance.Animator.LookDirection);
                m_currentRoutine = m_entity.GridBehaviourInstance.StartCoroutine(WaitTime(MoveToNextTile));
            }
            else
            { 
                // Counted when the move starts, so with m_steps 2 the second arrival sees 0 and
                // finishes.
                m_totalSteps--;
            }
        }else
        {
            FinishAction();
        }
    }

    IEnumerator WaitTime(Action callBack)
    {
        yield return new WaitForSeconds(2f);
        SybevikExtensions.SafeInvoke(callBack);
    }


    private void OnArrive(EntityAgent agent)
    {
        if(! m_isBeingInterrupted)
        {
            if(m_totalSteps > 0)
            {
                MoveToNextTile();
            }else
            {
                m_entity.GridBehaviourInstance.Animator.PlayAnimation(EStates.Idle, m_entity.GridBehaviourInstance.Animator.LookDirection);
                FinishAction();
            }
        }else
        {
            InterruptFinish();
        }
    }

    public override void InterruptAction(System.Action onInterruptFinish)
    {
        base.InterruptAction(onInterruptFinish);
        m_isBeingInterrupted = true;
        if(m_currentRoutine != null)
        {
            m_actionEvent.AIActor.GridBehaviourInstance.StopCoroutine(m_currentRoutine);
        }

        if(m_actionEvent.AIActor.GridBehaviourInstance.Agent.IsMoving)
        {
            m_actionEvent.AIActor.GridBehaviourInstance.Agent.UpdateSpeed(EntityAgent.ESpeed.Fast);
        }else
        {
            InterruptFinish();
        }
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
