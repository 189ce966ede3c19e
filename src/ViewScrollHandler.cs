using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Used to handle scroll movement in scroll widgets.
/// </summary>
public class ViewScrollHandler : MonoBehaviour
{
    /// <summary>
    /// The scroll rect to use for movement.
    /// </summary>
    [SerializeField]
    private ScrollRect m_scrollRect;

    /// <summary>
    /// The content transform.
    /// </summary>
    [SerializeField]
    private GameObject m_content;

    /// <summary>
    /// Scroll mode to use.
    /// </summary>
    [SerializeField]
    private KeyboardScroll.ScrollMode m_scrollMode;

    /// <summary>
    /// Keyboard scroll script.
    /// </summary>
    private KeyboardScroll m_keyboardScroll;



    [SerializeField]
    private Vector2Int m_itemSpacing;

    /// <summary>
    /// Must run before Move, UpdateContentTarget or RefreshContent, which all use the keyboard
    /// scroll component this creates.
    /// </summary>
    public void Setup()
    {
        // Only adds the component once, so calling Setup again re-initializes it instead of
        // stacking duplicates.
        if (m_keyboardScroll == null)
        {
            m_keyboardScroll = gameObject.AddComponent<KeyboardScroll>();
        }

        m_keyboardScroll.Initialize(m_scrollMode, m_scrollRect, m_content, m_itemSpacing);
    }

    /// <summary>
    /// Swaps in new content and scroll rect, keeping the serialized mode and spacing, then selects
    /// newIndex (default first entry).
    /// </summary>
    public void UpdateContentTarget(GameObject content, ScrollRect scrollRect, int newIndex = 0)
    {
        m_keyboardScroll.Initialize(m_scrollMode, scrollRect, content, m_itemSpacing);
        RefreshContent(newIndex);
    }

    /// <summary>
    /// Move the scroll rect.
    /// </summary>
    /// <param name="axisEvent">Input event with move direction.</param>
    public void Move(AxisEventData axisEvent, Action<int> onPreScrollMove = null, Action<int> onPostScrollMove = null)
    {
        KeyboardScroll.ScrollMovement scrollMovement = GetScrollMovementDirectionFromAxisEvent(axisEvent);
        m_keyboardScroll.Move(scrollMovement, onPreScrollMove, onPostScrollMove);
    }

    /// <summary>
    /// Refresh the content of the scroll widget.
    /// </summary>
    public void RefreshContent(int newIndex = 0)
    {
        // Content is refreshed before selecting the index so the index refers to the current
        // entries; the scroll rect is then updated to show the selection.
        m_keyboardScroll.RefreshContent();
        m_keyboardScroll.SetScrollSelectedIndex(newIndex);
        m_keyboardScroll.ForceUpdateScrollRect();
    }

    /// <summary>
    /// Get the scroll movement from a MoveDirection.
    /// </summary>
    /// <param name="axisEvent">Keyboard input.</param>
    private KeyboardScroll.ScrollMovement GetScrollMovementDirectionFromAxisEvent(AxisEventData axisEvent)
    {
        // A null event yields no movement rather than failing.
        if (axisEvent == null)
        {
            return KeyboardScroll.ScrollMovement.None;
        }

        switch (axisEvent.moveDir)
        {
            case MoveDirection.Down:
                return KeyboardScroll.ScrollMovement.Down;
            case MoveDirection.Up:
                return KeyboardScroll.ScrollMovement.Up;
            case MoveDirection.Left:
                return KeyboardScroll.ScrollMovement.Left;
            case MoveDirection.Right:
                return KeyboardScroll.ScrollMovement.Right;
        }
        // MoveDirection.None and any other value also give no movement.
        return KeyboardScroll.ScrollMovement.None;
    }
}
