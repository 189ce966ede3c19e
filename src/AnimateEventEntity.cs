/*
 * Plays an animation on the actor currently attached to the running event and finishes when it
 * completes. When the grid behaviour's Animator property is unset, an Animator component gets a
 * trigger named after the state, and the action finishes after 1.5 seconds on the
 * ActionEventManager. With neither animator, or with no current actor, the action finishes at
 * once.
 */
using System.Collections;
using UnityEngine;

public class AnimateEventEntity : SingleChoiceAction
{
    [SerializeField] EStates m_animation;
    [SerializeField] EDirection m_direction;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if(m_actionEvent.CurrentActor != null )
        {
            if(m_actionEvent.CurrentActor.GridBehaviourInstance.Animator)
            {
                m_actionEvent.CurrentActor.GridBehaviourInstance.Animator.PlayAnimation(m_animation,m_direction,FinishAction);
            }else{
                Animator animator = m_actionEvent.CurrentActor.GridBehaviourInstance.GetComponent<Animator>();

                if(animator)
                {
                    animator.SetTrigger(m_animation.ToString());
                    MonoSingleton<ActionEventManager>.Instance.StartCoroutine(WaitSeconds(1.5f,FinishAction));
                }else{
                    FinishAction();
                }

            }
        }else
        {
            FinishAction();
        }
    }

    public IEnumerator WaitSeconds(float seconds,System.Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback.Invoke();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
