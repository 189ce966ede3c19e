/*
 * Drives a legacy Animation component through a small state machine that the owner must tick with
 * Process each frame: Available accepts a new request, Playing counts elapsed time against a wait
 * length, and Dequeuing starts the next queued clip. Single clips, simultaneous clips on separate
 * layers, or a pure wait go straight to Playing; queued sequences go to Dequeuing and alternate
 * between the two states until the queue empties. When everything ends the state returns to
 * Available before the post action runs, so that callback can start another request. Requests made
 * while not Available are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SyncAnimation
{
    public enum ESyncState
    {
        Available,
        Playing,
        Dequeuing
    }
    
    private Animation m_animation;
    private ESyncState m_currentState;
    
    /// <summary>
    /// Target length of the current clip or wait, in the same units as the delta passed to Process;
    /// m_currentTime accumulates toward it.
    /// </summary>
    private float m_waitTime;
    private float m_currentTime;

    private Action m_postAnimationAction;

    /// <summary>
    /// Clips still to play in a queued sequence; for PlayQueuedWithActions, m_targetObjects holds
    /// the matching target at the same position.
    /// </summary>
    private Queue<AnimationClip> m_queuedAnimations;
    private Action<GameObject> m_onDequeueAction;
    private Action<GameObject> m_onClipFinishAction;
    private Queue<GameObject> m_targetObjects;
    
    public SyncAnimation(Animation animation)
    {
        m_animation = animation;
        m_queuedAnimations = new Queue<AnimationClip>();
        m_targetObjects = new Queue<GameObject>();
    }

    public void AddClip(AnimationClip clip, string clipName)
    {
        m_animation.AddClip(clip, clipName);
    }

    public bool ClipExist(string clipName)
    {
        // Will return null in case the clip doesn't exist
        return m_animation.GetClip(clipName) != null;
    } 

    /// <summary>
    /// Precondition: clipName must name a clip already added, because its length is read without a
    /// null check.
    /// </summary>
    public void Play(string clipName, Action postAnimationAction = null)
    {
        if (m_currentState != ESyncState.Available)
        {
            return;
        }

        AnimationClip clip = m_animation.GetClip(clipName);

        m_waitTime = clip.length;
        m_currentTime = 0f;
        
        m_postAnimationAction = postAnimationAction;
        
        m_currentState = ESyncState.Playing;
        m_animation.Play(clipName);
    }
    
    /// <summary>
    /// Clip names not found on the component are skipped; the first clip starts on the next Process
    /// call, not here.
    /// </summary>
    public void PlayQueued(string[] clips, Action postAnimationAction = null)
    {
        if (m_currentState != ESyncState.Available)
        {
            return;
        }
        
        m_queuedAnimations.Clear();
        
        foreach (string clipName in clips)
        {
            AnimationClip clip = m_animation.GetClip(clipName);

            if (clip != null)
            {
                m_queuedAnimations.Enqueue(clip);
            }
        }

        m_postAnimationAction = postAnimationAction;
        
        m_currentState = ESyncState.Dequeuing;
    }
    
    public void PlayQueuedWithActions(string[] clips, GameObject[] targets, Action<GameObject> onDequeueAction, Action<GameObject> onClipFinishAction, Action postSequenceAction = null)
    {
        if (m_currentState != ESyncState.Available)
        {
            return;
        }

        // Mismatched array lengths reject the whole request and the state stays Available.
        if (clips.Length != targets.Length)
        {
            return;
        }
        
        m_queuedAnimations.Clear();
        m_targetObjects.Clear();

        m_onClipFinishAction = onClipFinishAction;
        m_onDequeueAction = onDequeueAction;
        
        m_postAnimationAction = postSequenceAction;

        for (int i = 0; i < clips.Length; i++)
        {
            AnimationClip clip = m_animation.GetClip(clips[i]);

            // A clip that isn't found drops its target too, keeping both queues aligned pair by
            // pair.
            if (clip != null)
            {
                m_queuedAnimations.Enqueue(clip);
                m_targetObjects.Enqueue(targets[i]);
            }
        }
        
        m_currentState = ESyncState.Dequeuing;
    }

    public void PlaySimultaneous(string[] clipNames, Action postAnimationAction = null)
    {
        if (m_currentState != ESyncState.Available)
        {
            return;
        }
        
        float maxDuration = 0f; 

        int layer = 0;
        // With 3 clips the step is 1/3, giving weights 1/3, 2/3 and 1; one clip plays at weight 1.
        float weightTarget = 1f / clipNames.Length;
        float weight = weightTarget;
        
        foreach (string clipName in clipNames)
        {
            AnimationClip clip = m_animation.GetClip(clipName);

            if (clip != null)
            {
                maxDuration = Mathf.Max(maxDuration, clip.length);
                // Each clip gets its own layer so Play, which by default stops other clips only on
                // the same layer, leaves the earlier ones running.
                m_animation[clipName].layer = layer;
                m_animation[clipName].weight = weight;
                weight += weightTarget;

                layer++;
                
                m_animation.Play(clipName);
            }
        }

        // Waits for the longest clip: clips of 0.5 and 1.2 seconds give a wait of 1.2.
        m_waitTime = maxDuration;
        m_currentTime = 0f;
        
        m_postAnimationAction = postAnimationAction;
        
        m_currentState = ESyncState.Playing;
    }
    
    /// <summary>
    /// Waits for a clip's length plus a margin without playing anything: a 1.5 second clip with a
    /// 0.25 margin waits 1.75.
    /// </summary>
    public void WaitClipLength(AnimationClip clip, float marginTime = 0f, Action postAction = null)
    {
        if (m_currentState != ESyncState.Available)
        {
            return;
        }
        
        m_waitTime = clip.length + marginTime;
        m_currentTime = 0f;

        m_postAnimationAction = postAction;
        
        m_currentState = ESyncState.Playing;
    }

    public void Stop()
    {
        if (m_currentState != ESyncState.Available)
        {
            foreach (AnimationState animationState in m_animation)
            {
                if (m_animation.IsPlaying(animationState.name))
                {
                    m_animation.Stop(animationState.name);
                }
            }

            // Pushing the timer to its target lets the next Process call finish the current step
            // normally, so any queued clips and the post action still follow.
            m_currentTime = m_waitTime;
        }
    }

    /// <summary>
    /// Emptying the queue first makes that finish end the whole sequence instead of moving to the
    /// next clip.
    /// </summary>
    public void StopQueued()
    {
        m_queuedAnimations.Clear();
        Stop();
    }

    public void Skip()
    {
        if (m_currentState != ESyncState.Available)
        {
            foreach (AnimationState animationState in m_animation)
            {
                if (m_animation.IsPlaying(animationState.name))
                {
                    // Jumps playing clips to their end pose instead of stopping them, then ends
                    // the step like Stop.
                    m_animation[animationState.name].normalizedTime = 1f;
                }
            }

            m_currentTime = m_waitTime;
        }
    }

    /// <summary>
    /// Resets at once to Available without calling any callback, unlike Stop and Skip, which let
    /// the post action run.
    /// </summary>
    public void KillAll()
    {
        if (m_currentState != ESyncState.Available)
        {
            m_animation.Stop();
            
            m_onDequeueAction = null;
            m_onClipFinishAction = null;
            m_postAnimationAction = null;
            
            m_queuedAnimations.Clear();

            m_currentTime = 0f;
            m_waitTime = 0f;
        
            m_currentState = ESyncState.Available;
        }
    }

    private void ProcessAnimation(float delta)
    {
        m_currentTime += delta;

        if (m_currentTime >= m_waitTime)
        {
            m_currentTime = 0f;
            m_waitTime = 0f;

            // Pops the target paired with the clip that just ended and hands it to the finish
            // callback.
            if (m_targetObjects.Count > 0)
            {
                GameObject currentTarget = m_targetObjects.Dequeue();
                
                if (m_onClipFinishAction != null)
                {
                    m_onClipFinishAction(currentTarget);
                }
            }

            if (m_queuedAnimations.Count > 0)
            {
                m_currentState = ESyncState.Dequeuing;
            }
            else
            {
                m_targetObjects.Clear();
                
                m_onDequeueAction = null;
                m_currentState = ESyncState.Available;

                if (m_postAnimationAction != null)
                {
                    m_postAnimationAction();
                }
            }
        }
    }

    private void ProcessDequeueing()
    {
        if (m_queuedAnimations.Count > 0)
        {
            // The dequeue callback sees the next target by Peek before its clip starts; the target
            // is removed only when that clip ends in ProcessAnimation.
            if (m_targetObjects.Count > 0 && m_onDequeueAction != null)
            {
                GameObject targetObject = m_targetObjects.Peek();
                m_onDequeueAction(targetObject);
            }
            
            AnimationClip clip = m_queuedAnimations.Dequeue();

            m_waitTime = clip.length;
            m_currentTime = 0f;
            
            m_animation.Play(clip.name);
            m_currentState = ESyncState.Playing;
        }
        else
        {
            m_targetObjects.Clear();
            
            m_onDequeueAction = null;
            m_currentState = ESyncState.Available;

            m_currentTime = 0f;
            m_waitTime = 0f;

            if (m_postAnimationAction != null)
            {
                m_postAnimationAction();
            }
        }
    }

    public void Process(float delta)
    {
        // Both checks run in one call, so a clip that ends and returns to Dequeuing starts the
        // next queued clip in the same frame without a gap.
        if (m_currentState == ESyncState.Playing)
        {
            ProcessAnimation(delta);
        }

        if (m_currentState == ESyncState.Dequeuing)
        {
            ProcessDequeueing();
        }
    }
}
