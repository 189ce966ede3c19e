/*
 * Event action that holds the event chain for m_waitTime seconds. The coroutine runs on the
 * ActionEventManager singleton and, after Unity's scaled-time WaitForSeconds, invokes FinishAction
 * as its callback.
 */
using System.Collections;
using UnityEngine;

public class WaitForSecondsBlocking : SingleChoiceAction
{
    [SerializeField] private float m_waitTime;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        // RunAction returns without finishing; FinishAction is reached only through the coroutine
        // callback.
        MonoSingleton<ActionEventManager>.Instance.StartCoroutine(WaitTime(m_waitTime, FinishAction));
    }
    
    public IEnumerator WaitTime(float time, System.Action onFinishCallback)
    {
        yield return new WaitForSeconds(time);
        onFinishCallback.SafeInvoke();
    }
    
    public override void FinishAction()
    {
        base.FinishAction();
    }
}
