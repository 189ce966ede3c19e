using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Battle animation timeline: callbacks and intervals run in order once Play is called, and a
/// step appended with allowSkip can be cut short with SkipStep (the skip button). It runs on a
/// DOTween Sequence, so it starts on the next tween update like one, and is rebuilt from the next
/// step when a step is skipped.
/// </summary>
public class Sequencer
{
    private class Step
    {
        public Action Callback;
        public float Interval;
        public bool AllowSkip;
    }

    private List<Step> m_steps = new List<Step>();
    private Action m_onComplete;
    private Sequence m_tween;
    private int m_currentStep = -1;

    public static Sequencer Sequence()
    {
        return new Sequencer();
    }

    /// <summary>
    /// A null callback is kept as an empty step.
    /// </summary>
    public Sequencer AppendCallback(Action callback, bool allowSkip = false)
    {
        m_steps.Add(new Step { Callback = callback, AllowSkip = allowSkip });
        return this;
    }

    public Sequencer AppendInterval(float interval, bool allowSkip = false)
    {
        m_steps.Add(new Step { Interval = interval, AllowSkip = allowSkip });
        return this;
    }

    /// <summary>
    /// Called once, after the last step, whether or not steps were skipped.
    /// </summary>
    public Sequencer OnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    public void Play()
    {
        PlayFrom(0);
    }

    /// <summary>
    /// Ends the current step at once when it allows skipping and goes on with the next; otherwise
    /// does nothing.
    /// </summary>
    public void SkipStep()
    {
        if (m_tween == null || m_currentStep < 0 || m_currentStep >= m_steps.Count || !m_steps[m_currentStep].AllowSkip)
        {
            return;
        }
        PlayFrom(m_currentStep + 1);
    }

    private void PlayFrom(int firstStep)
    {
        if (m_tween != null)
        {
            m_tween.Kill();
        }
        m_currentStep = firstStep;
        Sequence tween = DOTween.Sequence();
        for (int i = firstStep; i < m_steps.Count; i++)
        {
            int stepIndex = i;
            Step step = m_steps[i];
            tween.AppendCallback(() =>
            {
                m_currentStep = stepIndex;
                step.Callback.SafeInvoke();
            });
            if (step.Interval > 0f)
            {
                tween.AppendInterval(step.Interval);
            }
        }
        tween.OnComplete(() =>
        {
            m_tween = null;
            m_currentStep = m_steps.Count;
            m_onComplete.SafeInvoke();
        });
        m_tween = tween;
        tween.Play();
    }
}
