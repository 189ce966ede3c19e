using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds one Sequencer timeline per battle flow; StartSequence must be called before any Append
/// method.
/// </summary>
public class BattleAnimations
{
    private Sequencer m_sequence;

    public BattleAnimations()
    {
    }

    /// <summary>
    /// This starts the main sequence. The finish callback is called once the whole sequence completes,
    /// regardless of each battle animation callback functions
    /// </summary>
    /// <param name="onFinishCallback"></param>
    public void StartSequence(Action onFinishCallback)
    {
        m_sequence = Sequencer.Sequence();
        m_sequence.OnComplete(onFinishCallback);
    }

    /// <summary>
    /// Appends a battle animation to the current sequence
    /// </summary>
    /// <param name="process"></param>
    public void AppendAnimation(BattleAnimationProcess process)
    {
        // Check if the process has a text to show
        bool hasText = !string.IsNullOrEmpty(process.AnimationText);
        // The text is set before the animation is triggered, so the animated label already shows
        // the new value when it plays.
        if (hasText)
        {
            m_sequence.AppendCallback(() =>
            {
                process.Target.SetAnimatedText(process.AnimationState, process.AnimationText);
            });
        }
        // Play the target animation, or run the custom callback when there's no target
        if (process.TargetType != EBattleAnimationTarget.None)
        {
            m_sequence.AppendCallback(() =>
            {
                process.Target.PlayAnimation(process.TargetType, process.AnimationState);
            });
        }
        else
        {
            m_sequence.AppendCallback(process.CustomCallback);
        }
    }

    /// <summary>
    /// Appends an animation using all modes and callbacks
    /// </summary>
    /// <param name="process"></param>
    public void AppendAnimationDefaultProps(BattleAnimationProcess process)
    {
        if (process.OnStartCallback != null) m_sequence.AppendCallback(process.OnStartCallback);
        AppendAnimation(process);
        // The wait for the clip's length comes before the finish callback, so that callback runs
        // after the animation has played.
        m_sequence.AppendInterval(process.ProcessDuration);
        if (process.OnFinishCallback != null) m_sequence.AppendCallback(process.OnFinishCallback);
    }

    /// <summary>
    /// Append many battle processes at the same time in order to they start and behave accordingly to the animation mode
    /// </summary>
    public void AppendAnimations(List<BattleAnimationProcess> processes, EBattleAnimationMode mode, Action onFinishSequenceCallback = null)
    {
        if (mode == EBattleAnimationMode.SequentialTime)
        {
            AppendAnimationsDefaultProps(processes);
        }
        else if (mode == EBattleAnimationMode.MinTime)
        {
            AppendAnimations(processes);
            // Starts at int.MaxValue, or at 0 for an empty list, which then adds no wait.
            float minTimeDuration = processes.Count > 0 ? int.MaxValue : 0f;
            foreach (var process in processes)
            {
                if (process.ProcessDuration < minTimeDuration)
                    minTimeDuration = process.ProcessDuration;
            }
            // In MinTime, finish callbacks fire once the shortest process ends; for example
            // durations of 0.5 and 1.2 give a 0.5 wait.
            m_sequence.AppendInterval(minTimeDuration);
            foreach (var process in processes)
            {
                if (process.OnFinishCallback != null) m_sequence.AppendCallback(process.OnFinishCallback);
            }
        }
        else if (mode == EBattleAnimationMode.MaxTime)
        {
            AppendAnimations(processes);
            float maxTimeDuration = 0f;
            foreach (var process in processes)
            {
                if (process.ProcessDuration > maxTimeDuration)
                    maxTimeDuration = process.ProcessDuration;
            }
            m_sequence.AppendInterval(maxTimeDuration);
            foreach (var process in processes)
            {
                if (process.OnFinishCallback != null) m_sequence.AppendCallback(process.OnFinishCallback);
            }
        }
        else if (mode == EBattleAnimationMode.NoTime)
        {
            AppendAnimations(processes);
            foreach (var process in processes)
            {
                if (process.OnFinishCallback != null) m_sequence.AppendCallback(process.OnFinishCallback);
            }
        }
        // Append a on finish sequence callback
        if (onFinishSequenceCallback != null) m_sequence.AppendCallback(onFinishSequenceCallback);
    }

    private void AppendAnimations(List<BattleAnimationProcess> processes)
    {
        foreach (var process in processes)
            AppendAnimation(process);
    }

    private void AppendAnimationsDefaultProps(List<BattleAnimationProcess> processes)
    {
        foreach (var process in processes)
            AppendAnimationDefaultProps(process);
    }

    /// <summary>
    /// Appends an anonymous callback and a time duration with a skip option. This is used to signal the end of a battle sequence flow,
    /// as well as the duration until the flow is finished.
    /// </summary>
    public void AppendAnonymousCallbackSkippableFlow(Action startCallback, Action endCallback, float time, float preventSkipUntilTime = 0f)
    {
        AppendAnonymousCallback(startCallback);
        // The unskippable part is capped at the total time; for example time 2 and prevent 3 gives
        // 2 unskippable and 0 skippable.
        float preventSkipTime = System.Math.Min(preventSkipUntilTime, time);
        AppendInterval(preventSkipTime, false);
        AppendInterval(System.Math.Max(time - preventSkipTime, 0f), true);
        AppendAnonymousCallback(endCallback);
    }

    /// <summary>
    /// Appends an anonymous callback process.
    /// </summary>
    public void AppendAnonymousCallback(Action callback, bool allowSkip = false)
    {
        m_sequence.AppendCallback(callback, allowSkip);
    }

    public void AppendInterval(float time, bool allowSkip = false, float preventSkipUntilTime = 0f)
    {
        // The unskippable lead is always appended in full and is not capped at time, so the total
        // can exceed time.
        m_sequence.AppendInterval(preventSkipUntilTime, false);
        m_sequence.AppendInterval(System.Math.Max(time - preventSkipUntilTime, 0f), allowSkip);
    }

    public void TrySkipCurrentStep()
    {
        m_sequence.SkipStep();
    }

    public void PlaySequence()
    {
        m_sequence.Play();
    }
}
