/*
 * Plays frame-by-frame sprite animations chosen by state and direction. Awake indexes every simple
 * and blending animation by state in m_animations. PlayAnimation resolves the frames for a
 * direction and starts them, and Update then advances the frames with TimeManager's delta time and
 * plays footstep sounds during walk animations. A callback passed to PlayAnimation fires when a
 * non-looping animation ends, when another animation replaces it, or at once when the request
 * cannot be played. The class also runs in edit mode, where Update takes the editor branch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EntityAnimator : MonoBehaviour
{
    [SerializeField] List<SimpleAnimation> m_simpleAnimations = new List<SimpleAnimation>();
    [SerializeField] List<BlendingAnimation> m_blendingAnimations = new List<BlendingAnimation>();
    [SerializeField] int[] m_footStepFrames;

    Dictionary<EStates, BaseAnimation> m_animations = new Dictionary<EStates, BaseAnimation>();
    SimpleAnimation m_animationToPreview;

    SpriteRenderer m_spriteRenderer;

    bool m_playingAnimation;
    float m_currentTime = 0;
    double m_deltaTime;
    float m_frameDelay;
    int m_frameIndex;
    System.Action m_onAnimationFinish = null;

    GridBehaviour m_entity;
    EStates m_currentAnim;
    EDirection m_currentDirection;

    EDirection m_lastDirection;
    EStates m_lastState;

    public List<SimpleAnimation> SimpleAnimations => m_simpleAnimations;
    public List<BlendingAnimation> BlendingAnimations => m_blendingAnimations;

    public SpriteRenderer SpriteRendererComponent
    {
        get
        {
            // Looks on this object first, then searches its children, and caches the first
            // renderer found.
            if (m_spriteRenderer == null)
            {
                m_spriteRenderer = GetComponent<SpriteRenderer>();
            }
            if (m_spriteRenderer == null)
            {
                m_spriteRenderer = transform.FindChildComponentRecursive<SpriteRenderer>();
            }
            return m_spriteRenderer;
        }
    }

    public GridBehaviour GridBehaviour
    { 
        get { return m_entity; }
        set { m_entity = value; }
    }

    public EStates CurrentAnim
    {
        get { return m_currentAnim; }
    }

    public EDirection LookDirection
    {
        get { return m_currentDirection; }
    }

    public void OnDestroy()
    {
    }
    private void Awake()
    {
        // The footstep frames are replaced with 1 and 5 here, overriding any serialized values.
        m_footStepFrames = new int[2];
        m_footStepFrames[0] = 1;
        m_footStepFrames[1] = 5;

        m_entity = GetComponent<GridBehaviour>();

        // Dictionary.Add throws on a repeated state, so each state may appear only once across
        // both lists; CreateAnimation keeps to that when adding.
        foreach (SimpleAnimation animation in m_simpleAnimations)
        {
            m_animations.Add(animation.m_animationName, animation);
        }
        foreach (BlendingAnimation animation in m_blendingAnimations)
        {
            m_animations.Add(animation.m_animationName, animation);
        }

        PlayAnimation(EStates.Idle, EDirection.Right);
    }

    public void CacheAnimatorState()
    {
        // Saves the current state and direction so RestoreAnimationState can replay them later.
        m_lastDirection = m_currentDirection;
        m_lastState = m_currentAnim;
    }

    public void RestoreAnimationState()
    {
        PlayAnimation(m_lastState, m_lastDirection);
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (m_playingAnimation)
        {
            if (Application.isPlaying)
            {
                UpdateInGameAnimation();
            }
            else
            {
                UpdateEditorAnimation();
            }
        }
    }

    /// <summary>
    /// Play an animation based on EStates and EDirection
    /// </summary>
    public bool PlayAnimation(EStates animation, EDirection direction, System.Action onAnimationFinish = null)
    {
        if (m_playingAnimation)
        {
            // A playing animation counts as finished when it is replaced, so its callback fires
            // before the new one is stored.
            FinishAnimation();
        }
        m_onAnimationFinish = onAnimationFinish;

        if (!m_animations.ContainsKey(animation))
        {
            // An unknown state fires the new callback at once and returns false.
            FinishAnimation();
            return false;
        }

        // Asking again for the same state and direction while it still plays does not restart the
        // animation; it just fires the new callback at once and returns false.
        if (m_currentAnim != animation || m_currentDirection != direction || !m_playingAnimation)
        {
            // CurrentAnim and LookDirection change before the frame lookup, so they are updated
            // even when that direction has no frames.
            m_currentAnim = animation;
            m_currentDirection = direction;

            SimpleAnimation simpleAnimation = m_animations[animation].GetAnimation(direction);
            if (simpleAnimation != null && simpleAnimation.m_frames.Count > 0)
            {
                PlayAnimation(simpleAnimation);
                return true;
            }
            else
            {
                FinishAnimation();
                return false;
            }
        }
        else
        {
            FinishAnimation();
            return false;
        }
    }

    /// <summary>
    /// The callback is cleared before it is invoked, so it fires once and can start a new animation
    /// with its own callback.
    /// </summary>
    private void FinishAnimation()
    {
        System.Action onAnimationFinish = m_onAnimationFinish;
        m_onAnimationFinish = null;
        onAnimationFinish.SafeInvoke();
    }

    public void PlayAnimation(SimpleAnimation animation)
    {
        if (animation.m_frames.Count > 0)
        {
            this.SpriteRendererComponent.flipX = animation.m_flipX;
            // Each start resets the frame index and shows frame 0.
            this.SpriteRendererComponent.sprite = animation.m_frames[m_frameIndex = 0];
            m_animationToPreview = animation;
            m_playingAnimation = true;
        }
    }

    public void DebugPlayAnimation(SimpleAnimation animation)
    {
        if (m_playingAnimation)
        {
            m_playingAnimation = false;
        }
        else
        {
            if (animation.m_frames.Count > 0)
            {
            }
        }

    }

    public void InterruptAnimation(bool changeToIdle)
    {
        StopAnimation();
        // The pending callback is dropped, not fired. Because playback has stopped, the idle
        // request below restarts idle even if idle was already set.
        m_onAnimationFinish = null;

        if(changeToIdle)
        {
            PlayAnimation(EStates.Idle, m_currentDirection);
        }
    }

    private void StopAnimation()
    {
        m_playingAnimation = false;
    }

    /// <summary>
    /// Play an animation in an editor environment, not in runtime game.
    /// </summary>
    public void UpdateEditorAnimation()
    {
    }

    public void UpdateInGameAnimation()
    {
        m_currentTime += TimeManager.Instance.DeltaTime;
        // The comparison is strict and the timer resets to zero, dropping leftover time, so each
        // frame lasts at least m_frameDuration.
        if (m_currentTime > m_animationToPreview.m_frameDuration)
        {
            m_currentTime = 0;
            // A non-looping animation stops on its last frame and fires the callback; a looping
            // one wraps back to frame 0 below.
            if (m_frameIndex >= m_animationToPreview.m_frames.Count - 1 && !m_animationToPreview.m_loopAnimation)
            {
                m_playingAnimation = false;
                m_onAnimationFinish.SafeInvoke();
            }
            else
            {
                if(m_currentAnim == EStates.Walk && this.GridBehaviour.RuntimeEntity.PlayingFootStepAudio && !string.IsNullOrEmpty(this.GridBehaviour.RuntimeEntity.FootStepAudioClipId))
                {
                    foreach (int frame in m_footStepFrames)
                    {
                        // The check uses the frame being left, so with frames 1 and 5 a step
                        // sounds as the animation moves from 1 to 2 and from 5 to 6.
                        if(frame == m_frameIndex)
                        {
                            AudioEventManager.Instance.PlayTransformSoundEvent(this.GridBehaviour.RuntimeEntity.FootStepAudioClipId, this.transform);
                        }
                    }
                }

                // With 8 frames, index 7 wraps to 0 and any other index moves up by one.
                m_frameIndex = m_frameIndex >= m_animationToPreview.m_frames.Count - 1 ? 0 : m_frameIndex + 1;
                this.SpriteRendererComponent.sprite = m_animationToPreview.m_frames[m_frameIndex];
            }
        }
    }

    public bool CreateAnimation(EStates animationState, bool isBlending)
    {
        // A state already present in either list is refused. New entries go only into the lists,
        // and m_animations is filled in Awake, so they cannot be played until Awake runs again.
        foreach (SimpleAnimation animation in m_simpleAnimations)
        {
            if (animation.m_animationName == animationState)
            {
                return false;
            }
        }
        foreach (BlendingAnimation animation in m_blendingAnimations)
        {
            if (animation.m_animationName == animationState)
            {
                return false;
            }
        }

        if (isBlending)
        {
            m_blendingAnimations.Add(new BlendingAnimation(animationState));
        }
        else
        {
            m_simpleAnimations.Add(new SimpleAnimation(animationState));
        }

        return true;
    }
}
