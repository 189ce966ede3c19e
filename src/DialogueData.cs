/*
 * A dialogue as a list of nodes plus a cursor. The cursor starts at StartingNodeID,
 * GetCurrentMessage reads the active message of the node under it, and Next follows that node's
 * NextNodeID until -1 ends the dialogue. Nodes are found by ID with a linear search, and a missing
 * ID yields null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogueData
{
    [SerializeField]
    private string              m_dialogueName      = null;
    [SerializeField]
    private List<MessageNode>   m_messageNodes      = null;
    [SerializeField]
    private int                 m_startingNodeID    = 0;
    /// <summary>
    /// Not serialized; the constructor copies m_startingNodeID while it still holds 0, so call
    /// Reset after changing StartingNodeID.
    /// </summary>
    private int                 m_currentNodeID     = 0;

    public DialogueData(string dialogueName)
    {
        m_dialogueName = dialogueName;
        m_messageNodes = new List<MessageNode>();
        m_currentNodeID = m_startingNodeID;
    }

    public string DialogueName
    {
        get { return m_dialogueName; }
        set { m_dialogueName = value; }
    }

    public List<MessageNode> MessageNodes
    {
        get { return m_messageNodes; }
        set { m_messageNodes = value; }
    }

    public int StartingNodeID
    {
        get { return m_startingNodeID; }
        set { m_startingNodeID = value; }
    }

    public MessageNode AddMessageNode(MessageNode node)
    {
        m_messageNodes.Add(node);

        return node;
    }

    public void AddMessageData(int nodeID, BaseMessageData data)
    {
        // The node must exist; a missing ID gives null and the next call throws.
        MessageNode node = GetMessageNode(nodeID);
        node.AddMessageData(data);
    }

    public MessageNode GetCurrentNode()
    {
        return GetMessageNode(m_currentNodeID);
    }

    public MessageNode GetMessageNode(int nodeID)
    {
        return m_messageNodes.Find(x => x.ID.Equals(nodeID));
    }

    public BaseMessageData GetCurrentMessage()
    {
        MessageNode node = GetMessageNode(m_currentNodeID);
        return node.GetActiveMessageData();
    }

    public void Reset()
    {

        m_currentNodeID = m_startingNodeID;
    }

    public bool Next()
    {
        if (m_messageNodes.Count > 0)
        {
            MessageNode node = GetCurrentNode();
            m_currentNodeID = node.NextNodeID;
            // Example: current node 2 with NextNodeID -1 moves the cursor to -1 and returns false;
            // later reads of the current node then get null.
            return m_currentNodeID != -1;
        }

        return false;
    }
}
