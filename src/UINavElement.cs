using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Navigable menu entry of a BaseView, with an ID and a state dictionary the view reads back.
/// Select or hover reports a visit to the view, submit hands it the state, move scrolls the view
/// and cancel is the view's back press. A custom handler (battle menus, which have no view) takes
/// the place of all of this.
/// </summary>
public class UINavElement : Selectable, ISubmitHandler, ICancelHandler
{
    /// <summary>
    /// Views compare it with literals; runtime elements get theirs from OverrideId.
    /// </summary>
    [SerializeField] private string m_id;

    private BaseView m_view;
    private Dictionary<string, object> m_state;
    private Action<UINavElement, BaseEventData> m_customHandler;

    public string ID
    {
        get { return m_id; }
    }

    private bool HasDefaultHandling
    {
        get { return m_customHandler == null && m_view != null; }
    }

    /// <summary>
    /// Ties the element to its view and starts it with an empty state; views set state after this.
    /// </summary>
    public void Setup(BaseView view)
    {
        m_view = view;
        m_state = new Dictionary<string, object>();
    }

    public void OverrideId(string id)
    {
        m_id = id;
    }

    /// <summary>
    /// Null values are kept under their key: an empty equipment slot still carries "equip-item".
    /// </summary>
    public void SetState<T>(string key, T value) where T : class
    {
        m_state[key] = value;
    }

    public void SetNonNullableState<T>(string key, T value) where T : struct
    {
        m_state[key] = value;
    }

    /// <summary>
    /// The handler gets this element and the event data on every selection; a move passes its
    /// AxisEventData on to the selection it causes.
    /// </summary>
    public void SetCustomHandlers(Action<UINavElement, BaseEventData> onSelect)
    {
        m_customHandler = onSelect;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (m_customHandler != null)
        {
            m_customHandler(this, eventData);
            return;
        }

        if (m_view != null)
        {
            m_view.UNSAFE__SetLastSelectedNavElement(this);
            m_view.UNSAFE__SetCurrentSelectedNavElement(this);
            m_view.OnNavElementVisited(m_state);
        }
    }

    /// <summary>
    /// Views call this with null to select an element from code. An element that is already
    /// selected, or not active yet (views select before they show), is visited here, so the view
    /// always hears of the selection.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        bool visitHere = EventSystem.current.currentSelectedGameObject == gameObject || !isActiveAndEnabled;
        EventSystem.current.SetSelectedGameObject(gameObject);
        if (visitHere)
        {
            OnSelect(eventData);
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (HasDefaultHandling)
        {
            m_view.HandleNavElementMessage(m_state);
        }
    }

    /// <summary>
    /// Navigation selects the neighbour first, so the view scrolls to the new selection.
    /// </summary>
    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        if (HasDefaultHandling)
        {
            m_view.UNSAFE_TryScrollView(eventData);
        }
    }

    /// <summary>
    /// The press starts at this element's view, which passes it up to its parents.
    /// </summary>
    public void OnCancel(BaseEventData eventData)
    {
        if (HasDefaultHandling)
        {
            m_view.OnBackPressed(m_view);
        }
    }
}
