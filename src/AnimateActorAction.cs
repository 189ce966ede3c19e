/*
 * Plays an animation on the actor resolved from m_actorData and finishes the action when it ends.
 * When the grid behaviour's Animator property is set, that animator reports completion itself.
 * Otherwise an Animator component on the grid behaviour gets a trigger named after the state, and
 * the action finishes after a fixed 1.5 second wait run on the ActionEventManager. A missing
 * actor, behaviour or animator finishes the action at once.
 */
using System.Collections;
using UnityEngine;

public class AnimateActorAction : SingleChoiceAction
{
    [SerializeField] ActorData m_actorData;
    [SerializeField] EStates m_animation;
    [SerializeField] EDirection m_direction;
    private Actor m_actor;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        m_actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_actorData);

        if (m_actor != null)
        {
            if (m_actor.GridBehaviourInstance != null && m_actor.GridBehaviourInstance.Animator)
            {
                m_actor.GridBehaviourInstance.Animator.PlayAnimation(m_animation, m_direction, FinishAction);
            }
            else if (m_actor.GridBehaviourInstance != null)
            {
                Animator animator = m_actor.GridBehaviourInstance.GetComponent<Animator>();
                if (animator)
                {
                    // The trigger name is the enum member's name, so EStates.Walk gives "Walk".
                    animator.SetTrigger(m_animation.ToString());
                    MonoSingleton<ActionEventManager>.Instance.StartCoroutine(WaitSeconds(1.5f, FinishAction));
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

    public IEnumerator WaitSeconds(float seconds, System.Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback.Invoke();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
