/*
 * One dialogue message with screen placement, title and content, speaking actor, per-character
 * delay and an optional InterpretedMessage. When Localized is set, Title and Content hold
 * localization keys, and their getters return the text ScriptLocalization.Get finds for them. It
 * does not derive from BaseMessageData, so a MessageNode cannot store it.
 */
using System;
using UnityEngine;
using I2.Loc;
using DG.Tweening;

[Serializable]
public class MessageData
{
    [SerializeField]
    protected EMsgHorizontalPosition    m_horizontalPosition;
    [SerializeField]
    protected EMsgVerticalPosition      m_verticalPosition;
    [SerializeField]
    protected bool                      m_localized                 = false;
    [SerializeField]
    protected bool                      m_isLastMessage             = false;
    [SerializeField]
    private string                      m_title                     = null;
    [SerializeField]
    private string                      m_content                   = null;
    [SerializeField]
    protected ActorData                 m_actorData                 = null;
    [SerializeField]
    private bool                        m_hideTextOnChoice          = false;
    [SerializeField]
    private float                       m_charDelayWait;

    [SerializeField]
    private InterpretedMessage          m_interpretedMessage        = null;

    public MessageData()
    {
        m_interpretedMessage = new InterpretedMessage();
        // Default for new instances; with no setter, code outside this class only sees this value
        // or one from serialized data.
        m_charDelayWait = 0.001f;
    }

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

    public bool IsLastMessage { get { return m_isLastMessage; } set { m_isLastMessage = value; } }

    public string Title { get { return m_localized ? ScriptLocalization.Get(m_title) : m_title; } set { m_title = value; } }
    /// <summary>
    /// Content turns null into an empty string before the lookup, while Title passes a null key on
    /// unchanged.
    /// </summary>
    public string Content { get { string content = m_content != null ? m_content : string.Empty; return m_localized ? ScriptLocalization.Get(content) : content; } set { m_content = value; } }
    public ActorData ActorData { get { return m_actorData; } set { m_actorData = value; } }
    public bool HideTextOnChoice { get { return m_hideTextOnChoice; } }
    public float CharDelayWait { get { return m_charDelayWait; } }

    public InterpretedMessage InterpretedMessage { get { return m_interpretedMessage; } }

    public bool IsNormalMessage
    {
        get
        {
            if (m_interpretedMessage == null)
                return true;

            // Example: a message with only FlagIcon set is not normal; one with an empty encoded
            // string, no unlock ID and no icon is normal.
            return string.IsNullOrEmpty(m_interpretedMessage.EncodedMessage) && string.IsNullOrEmpty(m_interpretedMessage.UnlockActorID) && m_interpretedMessage.FlagIcon == null;
        }
    }
}
