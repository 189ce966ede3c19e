/*
 * Builds a navigable grid of buttons for picking a battle item or skill, then reports the ID of
 * the chosen button. Each Open method clears the previous buttons and, on first use, fetches and
 * sets up the ViewScrollHandler. It then clones the hidden prefab once per entry and attaches a
 * UINavElement whose select handler is OnSelectNavElement. Finally it links grid navigation
 * through ApplyNavigationOverride and highlights the first button. A selection stores the button's
 * ID in SelectedElementId, forwards it to the handler from the latest Open call, and scrolls the
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSelectionContainerUI : MonoBehaviour
{
    #region ATTRIBUTES

    [Header("Prefabs")]
    [SerializeField] BattleUIElementButton m_elementPrefab;

    [Header("Behaviour")]
    [SerializeField] GameObject m_elementsContainer;

    #endregion

    /// <summary>
    /// Stays null until the first Open call; IsEmpty treats null and an empty list the same way.
    /// </summary>
    private List<BattleUIElementButton> m_elements;

    private Action<string> m_onSelectHandler;

    private ViewScrollHandler m_scroll;

    private string m_selectedElementId;

    public string SelectedElementId => m_selectedElementId;

    public bool IsEmpty => m_elements == null ||m_elements.Count < 1;

    private void Start()
    {
        // The template is hidden here, and each clone is activated explicitly in the Open methods.
        m_elementPrefab.gameObject.SetActive(false);
    }

    public void OpenAsInventory(Action<string> onSelectHandler)
    {
        if (m_elements != null) Clear();
        if (m_scroll == null)
        {
            m_scroll = GetComponent<ViewScrollHandler>();
            m_scroll.Setup();
        }

        m_onSelectHandler = onSelectHandler;
        m_elements = new List<BattleUIElementButton>();
        List<UINavElement> navigableElements = new List<UINavElement>();
        // The inventory can hold several instances of the same DataID; this set keeps it to one
        // button per item type, which carries the UniqueID of the first instance met.
        var listedDataIds = new HashSet<string>();
        foreach (var item in GameUtils.Inventory.GetAllItems())
        {
            // The duplicate check comes first, and a DataID is only recorded when its item is
            // usable, so unusable items are skipped every time they appear.
            if(listedDataIds.Contains(item.Value.DataID)) continue;
            if (item.Value.Data.UsableInBattle)
            {
                listedDataIds.Add(item.Value.DataID);

                var itemData = item.Value.Data;
                var element = Instantiate(m_elementPrefab, m_elementsContainer.transform);
                element.InitializeItem(item.Value.UniqueID,itemData.Name,itemData.MainIcon);
                element.Quantity2.SetVisible(false);
                var quantity = GameUtils.Inventory.GetAmount(itemData);
                // The label is "1/" followed by the total count for that item data, e.g. three
                // potions show "1/3".
                element.Quantity1.Initialize(itemData.SecondaryIcon,1 + "/" + quantity);
                element.gameObject.SetActive(true);
                element.gameObject.name = itemData.Name;
                m_elements.Add(element);
                var uiNavElement = element.gameObject.AddComponent<UINavElement>();
                uiNavElement.SetCustomHandlers(OnSelectNavElement);
                navigableElements.Add(uiNavElement);
            }
        }

        // ApplyNavigationOverride returns early on an empty list, so no links are made and the
        // scroll is not refreshed.
        ApplyNavigationOverride(NavigationTemplates.Default2x2MatrixNavigation,navigableElements);
        if (navigableElements.Count > 0)
        {
            // Passes null event data to highlight the first button as if the pointer had entered
            // it.
            navigableElements[0].OnPointerEnter(null);
        }
    }

    public void OpenAsSkills(BattleActorAlly source,Action<string> onSelectHandler)
    {
        if (m_elements != null) Clear();
        if (m_scroll == null)
        {
            m_scroll = GetComponent<ViewScrollHandler>();
            m_scroll.Setup();
        }

        m_onSelectHandler = onSelectHandler;
        m_elements = new List<BattleUIElementButton>();
        List<UINavElement> navigableElements = new List<UINavElement>();
        // Buttons carry ability IDs here, so the select handler receives an ability ID instead of
        // an item UniqueID.
        foreach (var abilityData in source.AbilitiesUnlocked)
        {
            var element = Instantiate(m_elementPrefab, m_elementsContainer.transform);
            element.InitializeItem(abilityData.ID,abilityData.Name,abilityData.AbilityIcon);
            element.Quantity1.SetVisible(false);
            element.Quantity2.SetVisible(false);
            element.gameObject.SetActive(true);
            m_elements.Add(element);
            var uiNavElement = element.gameObject.AddComponent<UINavElement>();
            uiNavElement.SetCustomHandlers(OnSelectNavElement);
            navigableElements.Add(uiNavElement);
        }
        
        ApplyNavigationOverride(NavigationTemplates.Default2x2MatrixNavigation,navigableElements);
        if (navigableElements.Count > 0)
        {
            navigableElements[0].OnPointerEnter(null);
        }
    }

    private void Clear()
    {
        // Drops the old handler; the Open methods assign the new one right after clearing.
        m_onSelectHandler = null;
        // Removes the container's child objects, with the template's GameObject passed to
        // ClearChildren.
        m_elementsContainer.transform.ClearChildren(m_elementPrefab.gameObject);
        m_elements.Clear();
    }
    
    /// <summary>
    /// Invokes the template once per element with its position and the whole list, so each element
    /// can be linked to neighbours by index.
    /// </summary>
    private void ApplyNavigationOverride(Action<UINavElement,int,List<UINavElement>> navigationSetupFn,List<UINavElement> targetElements)
    {
        if (targetElements.Count < 1) return;
        int index = 0;
        foreach (var element in targetElements)
        {
            navigationSetupFn.Invoke(element,index,targetElements);
            index++;
        }
        
        if (m_scroll != null)
        {
            m_scroll.RefreshContent();
        }
    }

    private void OnSelectNavElement(UINavElement uiNavElement,UnityEngine.EventSystems.BaseEventData eventData)
    {
        if (uiNavElement == null) return;
        var element = uiNavElement.GetComponent<BattleUIElementButton>();
        var dataId = element.ID;
        // Buttons with a null or empty ID do nothing: no stored selection, no callback and no
        // scroll.
        if (string.IsNullOrEmpty(dataId)) return;
        m_selectedElementId = dataId;
        m_onSelectHandler?.Invoke(dataId);
        
        if (m_scroll != null)
        {
            // The cast yields null for event data that is not axis navigation, and that null is
            // passed to Move as is.
            m_scroll.Move(eventData as UnityEngine.EventSystems.AxisEventData);
        }
    }
}
