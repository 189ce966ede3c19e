/*
 * Plays one configured animation on the acting AI entity and finishes the action when the animator
 * reports completion, or at once if the entity is dead. If the entity's agent is on hold when the
 * animation ends, the action waits in two-second coroutine steps on the grid behaviour and
 * finishes only once the hold has cleared. Interrupting stops the wait, interrupts the animator
 * and reports the interrupt as finished.
 */
using System.Collections;
using UnityEngine;

public class AIAnimateEntity : SingleChoiceAction
{
    [SerializeField] EStates m_animation;
    private Coroutine m_currentRoutine;
    [SerializeField] EDirection m_direction = EDirection.Down;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent,onActionFinish);
        AnimateEntity();
    }

    void AnimateEntity()
    {
        if(! m_actionEvent.AIActor.PersistentStats.IsDead)
        {
            m_actionEvent.AIActor.GridBehaviourInstance.Animator.PlayAnimation(m_animation,m_direction, AnimationFinish);
        }else
        {
            FinishAction();
        }
    }

    private void AnimationFinish()
    {
        if(m_actionEvent.AIActor.GridBehaviourInstance.Agent.IsHold)
        {
            WaitAndFinish();
        }else
        {
            FinishAction();
        }
    }

    void WaitAndFinish()
    {
        // Each new wait replaces the stored handle, so InterruptAction stops whichever wait is
        // currently pending.
        m_currentRoutine = m_actionEvent.AIActor.GridBehaviourInstance.StartCoroutine(WaitTime(2.0f));
    }

    public IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        if(m_actionEvent.AIActor.GridBehaviourInstance.Agent.IsHold)
        {
            WaitAndFinish();
        }else
        {
            FinishAction();
        }
    }

    public override void InterruptAction(System.Action onInterruptFinish)
    {
        base.InterruptAction(onInterruptFinish);
        if(m_currentRoutine != null)
        {
            m_actionEvent.AIActor.GridBehaviourInstance.StopCoroutine(m_currentRoutine);
        }

        m_actionEvent.AIActor.GridBehaviourInstance.Animator.InterruptAnimation(false);

        InterruptFinish();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
