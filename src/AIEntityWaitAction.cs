/*
 * Waits m_totalTime seconds in a coroutine on the acting entity's grid behaviour and then finishes
 * the action, repeating the wait for as long as the entity's agent is on hold. Interrupting stops
 * the pending coroutine and reports the interrupt as finished.
 */
using System.Collections;
using UnityEngine;

public class AIEntityWaitAction : SingleChoiceAction
{
    private Coroutine m_currentRoutine;
    [SerializeField] float m_totalTime = 1f;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent,onActionFinish);
        CreateCoroutine();
    }

    private void CreateCoroutine()
    {
        m_currentRoutine = m_actionEvent.AIActor.GridBehaviourInstance.StartCoroutine(WaitTime(m_totalTime));
    }

    public IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        // A missing link anywhere in this chain counts as not held. With m_totalTime 1 and a hold
        // that ends at 2.5 seconds, the action finishes after the third wait.
        if(
            m_actionEvent != null &&
            m_actionEvent.AIActor != null &&
            m_actionEvent.AIActor.GridBehaviourInstance != null &&
            m_actionEvent.AIActor.GridBehaviourInstance.Agent != null &&
            m_actionEvent.AIActor.GridBehaviourInstance.Agent.IsHold)
        {
            CreateCoroutine();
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
        InterruptFinish();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
