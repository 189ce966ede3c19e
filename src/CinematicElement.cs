/*
 * An animated piece of a cinematic, identified by its data asset; Initialize caches the Animator
 * and a name-to-clip map of its controller's clips, and must run before triggers or Animations are
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

public class CinematicElement : MonoBehaviour
{
    private Animator                                m_animator              = null;
    [SerializeField]
    private CinematicElementData                    m_cinematicElementData  = null;
    public CinematicElementData                     CinematicElementData    { get { return m_cinematicElementData; } }
    private Dictionary<string, AnimationClip>       m_animations            = null;
    public Dictionary<string, AnimationClip>        Animations              { get { return m_animations; } }

    public void Initialize()
    {
        m_animator                          = GetComponent<Animator>();
        m_animations                        = new Dictionary<string, AnimationClip>();

        if (m_animator)
        {
            AnimationClip[] clips = m_animator.runtimeAnimatorController.animationClips;
            foreach (AnimationClip clip in clips)
            {
                // Adding throws on a repeated clip name; with an Animator but no controller
                // assigned, the line before this loop throws first.
                m_animations.Add(clip.name, clip);
            }
        }
    }

    public void SetAnimationTrigger(string animationTrigger)
    {
        if (m_animator)
            m_animator.SetTrigger(animationTrigger);
    }
}
