/*
 * Serializable payload of an icon, an encoded string and an actor ID to unlock;
 * MessageData.IsNormalMessage treats a message as normal only when all three are empty or null.
 */
using System;
using UnityEngine;

[Serializable]
public class InterpretedMessage
{
    [SerializeField]
    protected Sprite                m_flagIcon          = null;
    [SerializeField]
    protected string                m_encodedMessage    = string.Empty;
    [SerializeField]
    protected string                m_unlockActorId     = string.Empty;

    public Sprite FlagIcon
    {
        get { return m_flagIcon; }
        set { m_flagIcon = value; }
    }

    public string EncodedMessage
    {
        get { return m_encodedMessage; }
        set { m_encodedMessage = value; }
    }

    public string UnlockActorID
    {
        get
        {
            return m_unlockActorId;
        }

        set
        {
            m_unlockActorId = value;
        }
    }
}
