/*
 * Serializable base for dialogue messages, holding screen placement, a localized flag and a
 * numeric ID; MessageNode stores messages as this type and sets ID itself when one is added,
 * overwriting any preset value.
 */
using System;
using UnityEngine;
using I2.Loc;
using DG.Tweening;

[Serializable]
public abstract class BaseMessageData
{
    [SerializeField]
    protected EMsgHorizontalPosition    m_horizontalPosition;
    [SerializeField]
    protected EMsgVerticalPosition      m_verticalPosition;
    [SerializeField]
    protected bool                      m_localized             = false;
    [SerializeField]
    protected int                       m_id                    = 0;

    public EMsgHorizontalPosition HorizontalPosition
    {
        get { return m_horizontalPosition; }
        set { m_horizontalPosition = value; }
    }
    public EMsgVerticalPosition VerticalPosition
    {
        get { return m_verticalPosition; }
        set { m_verticalPosition = value; }
    }

    public bool Localized { get { return m_localized; } set { m_localized = value; } }

    public int ID { get { return m_id; } set { m_id = value; } }
}
