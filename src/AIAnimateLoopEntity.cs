/*
 * Starts a configured animation on the acting AI entity, unless it is dead, and finishes the
 * action straight away without waiting for the animation to end.
 */
using UnityEngine;

public class AIAnimateLoopEntity : SingleChoiceAction
{
    [SerializeField] EStates m_animation;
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
            m_actionEvent.AIActor.GridBehaviourInstance.Animator.PlayAnimation(m_animation,m_direction);
        }
         // Runs whether or not the entity is dead, since PlayAnimation is given no completion
         // callback here.
         FinishAction();
    }

    public override void InterruptAction(System.Action onInterruptFinish)
    {
        base.InterruptAction(onInterruptFinish);
        InterruptFinish();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
