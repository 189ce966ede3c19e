/*
 * Serializable base for animation entries keyed by an EStates value, whose virtual defaults report
 * no blending and no per-direction animation.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseAnimation
{
    public EStates m_animationName;

    protected bool m_showData;

    public virtual void DrawEditor()
    {
    }

    public virtual bool IsBlending()
    {
        return false;
    }

    public virtual SimpleAnimation GetAnimation(EDirection direction)
    {
        return null;
    }
}
