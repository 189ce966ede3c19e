/*
 * Holds one SimpleAnimation per direction and hands out the one matching a requested direction,
 * through a dictionary built from the serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlendingAnimation : BaseAnimation
{
    public List<SimpleAnimation> m_animations = new List<SimpleAnimation>();

    private bool m_animationsCached;
    private Dictionary<EDirection, SimpleAnimation> m_animationsDict;

    /// <summary>
    /// Fills the list with one empty SimpleAnimation for each EDirection value except None, so a
    /// fresh entry covers every direction.
    /// </summary>
    public BlendingAnimation(EStates animationName)
    {
        m_animationName = animationName;
        
        foreach (EDirection direction in Enum.GetValues(typeof(EDirection)))
        {
            if (direction != EDirection.None)
            {
                m_animations.Add(new SimpleAnimation(animationName, direction));   
            }
        }
    }

    public override void DrawEditor()
    {
        base.DrawEditor();
    }

    public override bool IsBlending()
    {
        return true;
    }

    /// <summary>
    /// None returns null; otherwise a dictionary keyed by each entry's m_direction is built while
    /// m_animationsCached is false, so duplicate directions make Add throw and a direction absent
    /// from the list throws KeyNotFoundException.
    /// </summary>
    public override SimpleAnimation GetAnimation(EDirection direction)
    {
        if (direction == EDirection.None)
        {
            return null;
        }

        if (!m_animationsCached)
        {
            m_animationsDict = new Dictionary<EDirection, SimpleAnimation>();
        
            foreach (SimpleAnimation animation in m_animations)
            {
                m_animationsDict.Add(animation.m_direction, animation);
            }
        }

        return m_animationsDict[direction];
    }
}
