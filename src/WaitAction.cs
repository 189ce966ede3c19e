/*
 * Finishes after m_totalTime seconds, one by default, using a coroutine started on the action
 * event manager's instance and timed in Unity's scaled time by WaitForSeconds.
 */
using System.Collections;
using UnityEngine;

public class WaitAction : SingleChoiceAction
{
    [SerializeField] private float m_totalTime = 1f;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        ActionEventManager.Instance.StartCoroutine(WaitTime(m_totalTime));
    }

    public IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
