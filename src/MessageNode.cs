/*
 * A dialogue node holding a list of messages, one of them active, and the ID of the node that
 * follows. AddMessageData assigns each message its ID, and GetActiveMessageData picks the message
 * whose ID matches the active ID. HasOptionLinked checks whether the active message is a choice
 * with any option leading elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that represents a node in the dialogue. Its NextNodeID field determines which node comes
/// after this one, either by the same ID or the ID of a node if the message is choice (Option field)
/// </summary>
[Serializable]
public class MessageNode
{
    [SerializeField]
    private int                     m_id                = -1;
    [SerializeField]
    private int                     m_nextNodeID        = -1;
    [SerializeField]
    private List<BaseMessageData>   m_messages          = null;
    /// <summary>
    /// Starts at 0, so the first message added, which gets ID 0, is active until SetActiveMessage
    /// changes it.
    /// </summary>
    [SerializeField]
    private int                     m_activeMessageID   = 0;

    public MessageNode(int id)
    {
        m_id = id;
        m_messages = new List<BaseMessageData>();
        m_nextNodeID = -1;
    }

    public int                      ID                  { get { return m_id; } }
    public int                      NextNodeID          { get { return m_nextNodeID; } }
    public List<BaseMessageData>    Messages            { get { return m_messages; } }
    public int                      ActiveMessageID     { get { return m_activeMessageID; } }

    public void AddMessageData(BaseMessageData message)
    {
        int id = 0;

        if (m_messages.Count > 0)
            id = m_messages[m_messages.Count -1].ID + 1;

        message.ID = id;
        m_messages.Add(message);
    }

    public void RemoveMessageData(int id)
    {
        BaseMessageData message = m_messages.Find(x => x.ID.Equals(id));

        if (message == null)
            return;

        m_messages.Remove(message);
    }

    public void RemoveMessageData(BaseMessageData message)
    {
        if (!m_messages.Contains(message))
            return;

        m_messages.Remove(message);
    }

    public void SetNextNodeID(int nextNodeID)
    {
        m_nextNodeID = nextNodeID;
    }

    /// <summary>
    /// No check is made; an ID with no matching message makes GetActiveMessageData return null.
    /// </summary>
    public void SetActiveMessage(int messageID)
    {
        m_activeMessageID = messageID;
    }

    public BaseMessageData GetActiveMessageData()
    {
        if (m_messages == null)
            return null;

        return m_messages.Find(x => x.ID.Equals(m_activeMessageID));
    }

    public bool HasOptionLinked()
    {
        BaseMessageData activeMessageData = GetActiveMessageData();

        if(activeMessageData is ChoiceMessageData)
        {
            foreach(OptionField option in (activeMessageData as ChoiceMessageData).Options)
            {
                // -1 marks an option with no target, the same value DialogueData.Next treats as
                // the end of the dialogue.
                if (option.NextNodeID != -1)
                    return true;
            }
        }
        return false;
    }
}
