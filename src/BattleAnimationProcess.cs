/*
 * Describes one step of a battle animation sequence: which actor and target to animate, with which
 * state. It also carries optional text to show, optional start, finish and custom callbacks, and
 * an optional duration override. Instances come only from the two Create factories: one for an
 * actor animation and one for a targetless step that runs a custom callback. Setters fill in the
 * rest before the step is appended to a sequence.
 */
using System;
using UnityEngine;

public class BattleAnimationProcess
{
    /// <summary>
    /// Start and finish callbacks stay null unless set, and BattleAnimations checks for null before
    /// appending them.
    /// </summary>
    private Action m_onStartCallback;
    private Action m_onFinishCallback;

    private EBattleAnimationTarget m_targetType;
    private BattleActor m_target;
    private string m_animationState;
    private string m_animationText;
    private float m_customDuration;
    /// <summary>
    /// Set only through SetCustomCallback; the target-based factory leaves it null.
    /// </summary>
    private Action m_customCallback;

    public Action OnStartCallback => m_onStartCallback;
    public Action OnFinishCallback => m_onFinishCallback;
    public EBattleAnimationTarget TargetType => m_targetType;
    public BattleActor Target => m_target;
    public string AnimationState => m_animationState;
    public string AnimationText => m_animationText;
    /// <summary>
    /// A custom duration above zero overrides the clip length; with no target the step takes only
    /// its custom duration. The clip length is queried again on every read.
    /// </summary>
    public float ProcessDuration
    {
        get
        {
            if (m_target == null)
            {
                return Mathf.Max(m_customDuration, 0f);
            }
            float duration = m_target.GetAnimationDuration(m_targetType, m_animationState);
            if (m_customDuration > 0f)
                duration = m_customDuration;
            return duration;
        }
    }
    public Action CustomCallback => m_customCallback;

    private BattleAnimationProcess(EBattleAnimationTarget targetType, BattleActor target, string animationState)
    {
        m_targetType = targetType;
        m_target = target;
        m_animationState = animationState;
        // Empty text means BattleAnimations adds no text step for this process.
        m_animationText = string.Empty;
        m_customDuration = 0f;
    }

    public static BattleAnimationProcess Create(Action customCallback)
    {
        // Target None with no actor, so ProcessDuration is just the custom duration, which stays 0
        // until SetCustomDuration is called.
        var process = new BattleAnimationProcess(EBattleAnimationTarget.None, null, string.Empty);
        process.SetCustomCallback(customCallback);
        return process;
    }

    public static BattleAnimationProcess Create(EBattleAnimationTarget targetType, BattleActor target, string animationState)
    {
        return new BattleAnimationProcess(targetType, target, animationState);
    }

    public void SetCustomCallback(Action customCallback)
    {
        m_customCallback = customCallback;
    }

    public void SetCustomDuration(float duration)
    {
        m_customDuration = duration;
    }

    public void SetAnimationText(string text)
    {
        m_animationText = text;
    }

    public void SetOnStartCallback(Action onStartCallback)
    {
        m_onStartCallback = onStartCallback;
    }

    public void SetOnFinishCallback(Action onFinishCallback)
    {
        m_onFinishCallback = onFinishCallback;
    }
}
