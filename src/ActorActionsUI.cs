/*
 * Drives a row of battle action buttons for one actor. It keeps the index of the highlighted
 * action and moves it left or right around the list, skipping disabled entries. It also sets each
 * BattleActionItem's highlighted, visible and enabled states. Enabled is only a flag read here for
 * navigation, and changing it does not move the current selection, so callers usually follow
 * SetActionEnabled or SetAllActionsEnabled with SetFirstAvailableActionSlot. Lookups by ID act on
 * the first matching item and ignore unknown IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class ActorActionsUI : MonoBehaviour
{
    [SerializeField]
    private List<BattleActionItem> m_actionsElements;

    /// <summary>
    /// Starts at 0; CurrentSelectedAction indexes the list with it directly, so it must stay inside
    /// the list bounds.
    /// </summary>
    private int m_currentSelectedIndex;

    public List<BattleActionItem> ActionsElements => m_actionsElements;
    public int CurrentSelectedIndex => m_currentSelectedIndex;
    public BattleActionItem CurrentSelectedAction => m_actionsElements[m_currentSelectedIndex];

    /// <summary>
    /// Moves the action index to the left, with cyclic behaviour
    /// </summary>
    public void MoveIndexLeft()
    {
        // With no enabled action the call does nothing, not even the sound, and this guarantees
        // the loop below finds an enabled entry.
        if (!HasActionsAvailable())
            return;
        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");

        int newIndex = m_currentSelectedIndex;
        // Steps at most Count times, wrapping from 0 to the last index. Example with four items,
        // current index 1 and item 0 disabled: 0 is skipped, the index wraps to 3, and the loop
        // stops there if 3 is enabled. If the current item is the only enabled one, the walk comes
        // back to it.
        for (int i = 0, count = m_actionsElements.Count; i < count; ++i)
        {
            newIndex -= 1;
            if (newIndex < 0) newIndex = m_actionsElements.Count - 1;
            if (m_actionsElements[newIndex].Enabled)
                break;
        }
        m_currentSelectedIndex = newIndex;

        SetActionSelected(m_currentSelectedIndex);
    }

    /// <summary>
    /// Moves the action index to the right, with cyclic behaviour
    /// </summary>
    public void MoveIndexRight()
    {
        if (!HasActionsAvailable())
            return;
        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Select");

        int newIndex = m_currentSelectedIndex;
        for (int i = 0, count = m_actionsElements.Count; i < count; ++i)
        {
            newIndex += 1;
            // Wraps past the last index back to 0, mirroring MoveIndexLeft.
            if (newIndex > m_actionsElements.Count - 1) newIndex = 0;
            if (m_actionsElements[newIndex].Enabled)
                break;
        }
        m_currentSelectedIndex = newIndex;

        SetActionSelected(m_currentSelectedIndex);
    }

    /// <summary>
    /// Sets the selected action to the index of the first action element enabled. Ignores if there's no enabled action available
    /// </summary>
    public void SetFirstAvailableActionSlot()
    {
        int index = 0;
        bool selected = false;
        foreach (var actionElement in m_actionsElements)
        {
            if (actionElement.Enabled)
            {
                m_currentSelectedIndex = index;
                selected = true;
                break;
            }
            ++index;
        }
        // With no enabled item the index falls back to 0 and nothing is highlighted.
        if(!selected)
        {
            m_currentSelectedIndex = 0;
            SetAllActionsSelected(false);
        }
        else
            SetActionSelected(m_currentSelectedIndex);
    }

    /// <summary>
    /// Sets the specifed index as the current selected action
    /// </summary>
    /// <param name="index"></param>
    public void SetActionSelected(int index)
    {
        // Clearing every item first leaves exactly one highlighted; index must be within the list.
        SetAllActionsSelected(false);
        var action = m_actionsElements[index];
        action.SetActive(true);
        m_currentSelectedIndex = index;
    }

    /// <summary>
    /// Sets an action as enabled
    /// </summary>
    /// <param name="id"></param>
    public void SetActionEnabled(string id, bool enabled)
    {
        // Only the first item with this ID is affected, and the current selection is left as it
        // is.
        var action = m_actionsElements.Find(x => x.ID.Equals(id));
        if (action != null)
            action.SetEnabled(enabled);
    }

    public void SetAllActionsSelected(bool selected)
    {
        foreach (var action in m_actionsElements)
            action.SetActive(selected);
    }

    public void SetAllActionsVisible(bool visible)
    {
        foreach (var action in m_actionsElements)
            action.SetVisible(visible);
    }

    public void SetAllActionsEnabled(bool enabled)
    {
        foreach (var action in m_actionsElements)
            action.SetEnabled(enabled);
    }

    public bool HasActionsAvailable()
    {
        foreach (var action in m_actionsElements)
        {
            if (action.Enabled)
                return true;
        }
        return false;
    }

    public bool HasActionAvailable(string actionID)
    {
        var action = m_actionsElements.Find(x => x.ID.Equals(actionID));
        if (action != null)
            return action.Enabled;
        return false;
    }

    public void SetActionText(string actionID, string text)
    {
        var action = m_actionsElements.Find(x => x.ID.Equals(actionID));
        if (action != null)
            action.SetActionText(text);
    }
}
