using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps the selected entry of a ScrollRect in view during key or pad navigation. Entries are the
/// active children of the content, laid out in lines: item spacing x is the number of entries on a
/// line and y the number of lines the viewport shows at once.
/// </summary>
public class KeyboardScroll : MonoBehaviour
{
    /// <summary>
    /// Vertical: lines are rows, stacked top to bottom. Horizontal: lines are columns, left to right.
    /// </summary>
    public enum ScrollMode
    {
        Vertical,
        Horizontal,
    }

    public enum ScrollMovement
    {
        None,
        Up,
        Down,
        Left,
        Right,
    }

    private ScrollMode m_mode;
    private ScrollRect m_scrollRect;
    private GameObject m_content;
    private Vector2Int m_itemSpacing;
    private List<GameObject> m_items = new List<GameObject>();
    private int m_selectedIndex;
    private int m_firstVisibleLine;

    private int EntriesPerLine
    {
        get { return Mathf.Max(1, m_itemSpacing.x); }
    }

    private int VisibleLines
    {
        get { return Mathf.Max(1, m_itemSpacing.y); }
    }

    public void Initialize(ScrollMode mode, ScrollRect scrollRect, GameObject content, Vector2Int itemSpacing)
    {
        m_mode = mode;
        m_scrollRect = scrollRect;
        m_content = content;
        m_itemSpacing = itemSpacing;
        m_selectedIndex = 0;
        m_firstVisibleLine = 0;
        RefreshContent();
    }

    /// <summary>
    /// Recounts the entries; inactive children (such as a hidden row template) are not entries.
    /// </summary>
    public void RefreshContent()
    {
        m_items.Clear();
        if (m_content == null)
        {
            return;
        }

        for (int i = 0; i < m_content.transform.childCount; i++)
        {
            GameObject child = m_content.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                m_items.Add(child);
            }
        }
    }

    public void SetScrollSelectedIndex(int index)
    {
        m_selectedIndex = Mathf.Clamp(index, 0, Mathf.Max(0, m_items.Count - 1));
    }

    /// <summary>
    /// Called after navigation has moved the selection: follows the selected entry and scrolls
    /// just enough to show it. The callbacks get its index before and after the scroll rect moves.
    /// A selection outside the content (a tab, say) leaves the scroll as it is.
    /// </summary>
    public void Move(ScrollMovement movement, Action<int> onPreScrollMove, Action<int> onPostScrollMove)
    {
        if (movement == ScrollMovement.None || EventSystem.current == null)
        {
            return;
        }

        RefreshContent();
        int index = m_items.IndexOf(EventSystem.current.currentSelectedGameObject);
        if (index < 0)
        {
            return;
        }

        onPreScrollMove.SafeInvoke(index);
        SetScrollSelectedIndex(index);
        ForceUpdateScrollRect();
        onPostScrollMove.SafeInvoke(index);
    }

    /// <summary>
    /// Moves the first visible line only as far as needed to bring the selected line into view,
    /// then sets the normalized position (1 is the top of a vertical list, 0 the left of a
    /// horizontal one).
    /// </summary>
    public void ForceUpdateScrollRect()
    {
        int lines = (m_items.Count + EntriesPerLine - 1) / EntriesPerLine;
        int selectedLine = m_selectedIndex / EntriesPerLine;
        if (selectedLine < m_firstVisibleLine)
        {
            m_firstVisibleLine = selectedLine;
        }
        else if (selectedLine >= m_firstVisibleLine + VisibleLines)
        {
            m_firstVisibleLine = selectedLine - VisibleLines + 1;
        }

        int hiddenLines = Mathf.Max(0, lines - VisibleLines);
        m_firstVisibleLine = Mathf.Clamp(m_firstVisibleLine, 0, hiddenLines);
        if (m_scrollRect == null)
        {
            return;
        }

        float position = hiddenLines > 0 ? (float)m_firstVisibleLine / hiddenLines : 0f;
        if (m_mode == ScrollMode.Vertical)
        {
            m_scrollRect.verticalNormalizedPosition = 1f - position;
        }
        else
        {
            m_scrollRect.horizontalNormalizedPosition = position;
        }
    }
}
