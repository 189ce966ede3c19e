/*
 * Serializable editor state for one message node: its ID, window rectangle, scroll position and
 * selected message type index. The ID can only be set through the constructor.
 */
using UnityEngine;


[System.Serializable]
public class MessageNodeEditor
{
    [SerializeField]
    private int m_id = default;
    
    /// <summary>
    /// A new node starts at (60, 60) with a size of 260 by 320; SetEditorRect replaces the
    /// rectangle whole.
    /// </summary>
    [SerializeField]
    private Rect m_editorRect = new Rect(60, 60, 260, 320);
    public Vector2 ScrollPosition = Vector2.zero;

    public int EditorMessageTypeSelected = default; 

    public MessageNodeEditor(int id)
    {
        m_id = id;
    }

    public int ID
    {
        get { return m_id; }
    }

    public Rect EditorRect
    {
        get { return m_editorRect ; }
    }

    public void SetEditorRect(Rect rect)
    {
        m_editorRect = rect;
    }
}
