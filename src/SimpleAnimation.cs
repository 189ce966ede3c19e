/*
 * A single-direction sprite animation: its frames, direction, loop and flip flags, and a per-frame
 * duration defaulting to 0.05 seconds, which is 20 frames per second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SimpleAnimation : BaseAnimation
{
    public List<Sprite> m_frames = new List<Sprite>();
    public EDirection m_direction;

    public bool m_loopAnimation;
    public bool m_flipX;
    public float m_frameDuration = 0.05f;

    public SimpleAnimation(EStates animationName, EDirection direction)
    {
        m_animationName = animationName;
        m_direction = direction;
    }
    
    /// <summary>
    /// This constructor leaves the direction at its default and starts with one null frame slot.
    /// </summary>
    public SimpleAnimation(EStates animationName)
    {
        m_animationName = animationName;
        m_frames.Add(null);
    }

    public override void DrawEditor()
    {
       base.DrawEditor();
    }

    public bool DropAreaGUI(out UnityEngine.Object[] objects)
    {
        objects = null;
        return false;
    }

    public override bool IsBlending()
    {
        return false;
    }

    /// <summary>
    /// A simple animation ignores the requested direction and always returns itself.
    /// </summary>
    public override SimpleAnimation GetAnimation(EDirection direction)
    {
        return this;
    }
}
