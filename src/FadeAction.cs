using UnityEngine;

/// <summary>
/// Runs a screen fade or a pattern transition and finishes when it ends.
/// </summary>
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

        // Any delay of 0.01 or more is set to 0, so only values below 0.01 ever pass through. This
        // writes to the serialized field, so the change persists on the asset for later runs.
        if (m_delayPerFrame >= 0.01f)
        {
            m_delayPerFrame = 0.0f;
        }
        
        if(m_classicFade)
        {
            MonoSingleton<TransitionsManager>.Instance.Fade(m_mode, m_delayPerFrame, () => TransitionStart(), () => { FinishAction(); });
        }
        else
        {
            MonoSingleton<TransitionsManager>.Instance.Pattern(m_mode, m_transitionPattern, m_delayPerFrame, () => TransitionStart(), () => { FinishAction(); });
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
