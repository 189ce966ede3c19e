/*
 * Editor-side wrapper that keeps a list of MessageNodeEditor entries in step with the
 * DialogueData's MessageNodes by ID: AddMessageNode creates one of each with the same ID, and
 * RemoveNode removes both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogueDataEditor
{
    [SerializeField]
    private DialogueData            m_dialogueData                  = null;
    [SerializeField]
    private string                  m_dialogueName                  = null;
    [SerializeField]
    private List<MessageNodeEditor> m_messageNodes                  = null;

    public DialogueDataEditor()
    {
        m_dialogueName              = string.Empty;
        m_dialogueData              = new DialogueData(string.Empty);
        m_messageNodes              = new List<MessageNodeEditor>();
    }

    public DialogueDataEditor(DialogueData dialogueData)
    {
        m_dialogueName              = dialogueData.DialogueName;
        m_dialogueData              = dialogueData;
        // Starts with no editor nodes even when dialogueData already holds nodes, so the two lists
        // only correspond for nodes added through AddMessageNode.
        m_messageNodes              = new List<MessageNodeEditor>();
    }

    public DialogueData DialogueData
    {
        get { return m_dialogueData; }
        set { m_dialogueData = value; }
    }

    public List<MessageNode> DataMessageNodes { get { return m_dialogueData.MessageNodes; } }

    /// <summary>
    /// Copied at construction and not refreshed if DialogueData.DialogueName changes later.
    /// </summary>
    public string DialogueName { get { return m_dialogueName; } }
    public List<MessageNodeEditor> MessageNodes
    {
        get { return m_messageNodes; }
        set { m_messageNodes = value; }
    }

    public void RemoveNode(int id)
    {
        // Removes by ID from both lists; an ID found in neither leaves them unchanged.
        RemoveEditorNode(id);
        RemoveDataNode(id);
    }

    public MessageNodeEditor AddMessageNode()
    {
        int nodeID = 0;

        // The new ID is the last node's ID plus one, which is also the largest ID while nodes are
        // only appended. Example: IDs 0, 1, 2 give 3; after removing node 2 the next node gets 2
        // again, so a NextNodeID still pointing at 2 would lead to the new node.
        if (m_dialogueData.MessageNodes.Count > 0)
            nodeID = m_dialogueData.MessageNodes[m_dialogueData.MessageNodes.Count - 1].ID + 1;

        MessageNode node = new MessageNode(nodeID);
        m_dialogueData.AddMessageNode(node);

        MessageNodeEditor uiNode        = new MessageNodeEditor(nodeID);
        m_messageNodes.Add(uiNode);
        return uiNode;
    }

    public MessageNodeEditor GetMessageNode(int nodeID)
    {
        return m_messageNodes.Find(x => x.ID.Equals(nodeID));
    }

    public string Serialize()
    {
        return string.Empty;
    }

    public void Deserialize(string jsonData)
    {
    }

    public string SerializeEditorData()
    {
        return string.Empty;
    }

    public void DeserializeEditorData(string jsonData)
    {
    }

    private void RemoveEditorNode(int id)
    {
        MessageNodeEditor editorNode = m_messageNodes.Find(x => x.ID.Equals(id));
        m_messageNodes.Remove(editorNode);
    }

    private void RemoveDataNode(int id)
    {
        MessageNode dataNode = DataMessageNodes.Find(x => x.ID.Equals(id));
        DataMessageNodes.Remove(dataNode);
    }
}
