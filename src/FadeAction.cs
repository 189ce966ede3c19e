/*
 * Plays a screen transition in the set mode, either a plain fade or a patterned one, and finishes
 * only when the transition's completion callback fires.
 */
using UnityEngine;

public class FadeAction : SingleChoiceAction
{
    [SerializeField]
    private TransitionsManager.ETransitionMode m_mode;

    [SerializeField, Range(0.0f, 1.0f)]
    private float m_delayPerFrame;

    [SerializeField]
    private bool m_classicFade = true;

    [SerializeField]
    private TransitionsManager.EPatternType m_transitionPattern;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        // A delay below 0.01 runs as no delay. The serialized field keeps its value.
        float delayPerFrame = m_delayPerFrame;
        // For example, 0.005 runs as 0, while 0.01 is passed unchanged.
        if (delayPerFrame < 0.01f)
        {
            delayPerFrame = 0.0f;
        }
        
        if(m_classicFade)
        {
            // The last callback ends the action, so the event waits for the fade to complete.
            MonoSingleton<TransitionsManager>.Instance.Fade(m_mode, delayPerFrame, () => TransitionStart(), () => { FinishAction(); });
        }
        else
        {
            // m_transitionPattern is used only on this branch.
            MonoSingleton<TransitionsManager>.Instance.Pattern(m_mode, m_transitionPattern, delayPerFrame, () => TransitionStart(), () => { FinishAction(); });
        }

    }

    private void TransitionStart()
    {
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
