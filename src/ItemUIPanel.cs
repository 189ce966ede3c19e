/*
 * Shows the pause-menu inventory as two levels of navigation: a row of four category tabs and,
 * under them, a grid of item elements built at runtime for the focused tab. m_currentState records
 * which level has input. Visiting a tab rebuilds the grid, submitting on a tab with items moves
 * focus into the grid, and visiting an item fills the description panel. Submitting an item usable
 * in the world opens the party selection view as a portal, and HandlePortal then updates or
 * rebuilds the grid and falls back to the tabs if it became empty.
 */
using System;
using System.Collections.Generic;
using Ara;
using UnityEngine;
using UnityEngine.UI;

public class ItemUIPanel : BaseView {
    /// <summary>
    /// Each tab constant is both the id of its nav element and the value Setup stores under the
    /// option key, so the category read back in OnNavElementVisited matches a case in
    /// CreateSelectedSectionElements.
    /// </summary>
    private const string ItemPanelOverviewState = "ItemPanelOverview";
    private const string ItemPanelConsumablesState = "ItemPanelConsumables";
    private const string ItemPanelKeyState = "ItemPanelKey";
    private const string ItemPanelEquipmentState = "ItemPanelEquipment";

    private const string ItemPanelOptionStateKey = "option";
    private const string ItemPanelItemStateKey = "item";
    private const string ElementSelectedMessageKey = "element-selected";
    private const string LastVisitedMessageKey = "last-visited";
    private const string RefreshListMessageKey = "refresh-list";
    private const string RefreshItemMessageKey = "refresh-item";

    private const string NavigationTypeMessageDataKey = "navigation-type";
    private const string ConsumedItemMessageDataKey = "consumed-item";

    private enum EStates {
        SelectingTab,
        SelectingItem,
    }

    /// <summary>
    /// Only SelectingTab lets a visited tab rebuild the grid, and only SelectingItem lets a visited
    /// item update the description, so a stale value here makes navigation events do nothing.
    /// </summary>
    private EStates m_currentState;
    /// <summary>
    /// Tab that focus returns to when leaving the grid, and the category Refresh rebuilds.
    /// </summary>
    private string m_lastTabVisited;

    [SerializeField]
    private UIInventoryItem m_itemPrefab;

    [SerializeField]
    private UIInventoryItem m_itemDescription;

    [SerializeField]
    private ItemContainerUIPanel m_itemContainerPanel;

    public override ViewType ViewType => ViewType.PauseMenuItems;

    public override void Setup(BaseView parentView = null) {
        base.Setup(parentView);
        AccessNavElement(ItemPanelOverviewState).SetState(ItemPanelOptionStateKey, ItemPanelOverviewState);
        AccessNavElement(ItemPanelConsumablesState).SetState(ItemPanelOptionStateKey, ItemPanelConsumablesState);
        AccessNavElement(ItemPanelKeyState).SetState(ItemPanelOptionStateKey, ItemPanelKeyState);
        AccessNavElement(ItemPanelEquipmentState).SetState(ItemPanelOptionStateKey, ItemPanelEquipmentState);

        UNSAFE_ApplyNavigationOverrideToNonRuntimeNavElements(NavigationTemplates.DefaultSingleRowNavigation);
    }

    public override void Prepare() {
        // Each opening starts on the Overview tab, with the description hidden until the grid
        // takes focus.
        m_lastTabVisited = ItemPanelOverviewState;
        m_currentState = EStates.SelectingTab;
        m_itemDescription.gameObject.SetActive(false);
    }

    public override void Show() {
        SetNavigationDefault();
        gameObject.SetActive(true);
    }

    public override void Hide() {
        gameObject.SetActive(false);
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState) {
        // Submitting a tab enters the grid only when it holds at least one element; an empty
        // category leaves focus on the tab.
        if(m_currentState == EStates.SelectingTab && HasRuntimeNavElements) {
            m_currentState = EStates.SelectingItem;
            SetNavigationDefaultOnRuntimeElement();
            m_itemDescription.gameObject.SetActive(true);
            UNSAFE_TryRefreshScrollView();
        }
        else if(m_currentState == EStates.SelectingItem) {
            // Only elements built by CreateNavigationItem carry the item key, and only items whose
            // data is usable in the world open the party selection portal; any other item ignores
            // submit.
            bool itemIsConsumable = navElementState.ContainsKey(ItemPanelItemStateKey) && (navElementState[ItemPanelItemStateKey] as Item).Data.UsableInWorld;
            if(itemIsConsumable) {
                OpenPortal(ViewType.PauseMenuPartySelection, ElementSelectedMessageKey, navElementState, HandlePortal);
            }
        }
    }

    private void HandlePortal(string message, Dictionary<string, object> messageData) {
        if(message == RefreshItemMessageKey) {
            //Sub menu might not impact list
            if(messageData == null) {
                // With no data the grid is rebuilt through Refresh while keeping the same element
                // selected.
                m_currentState = EStates.SelectingItem;
                ResetElementsListAndSetSameSelection(Refresh);
            }
            //Sub menu has impact on list so the last element needs to be refreshed
            else if(messageData.ContainsKey(ConsumedItemMessageDataKey)) {
                var updatedItem = messageData[ConsumedItemMessageDataKey] as Item;
                // This lookup works because CreateNavigationItem overrides each element's id with
                // the item's DataID, so the element is found and updated in place without
                // rebuilding the grid.
                AccessNavElement(updatedItem.DataID).gameObject.GetComponent<UIInventoryItem>().SetItem(updatedItem);
            }
        }
        else if(message == LastVisitedMessageKey) {
            m_currentState = EStates.SelectingItem;
            SetNavigationLastVisited();
        }

        // Runs after every portal message: if the grid is now empty, for example after a rebuild
        // found no items left, focus returns to the last visited tab.
        if(!HasRuntimeNavElements) {
            m_currentState = EStates.SelectingTab;
            SetNavigationActiveOnTarget(m_lastTabVisited);
        }
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState) {
        if(navElementState.ContainsKey(ItemPanelOptionStateKey) && m_currentState == EStates.SelectingTab) {
            string category = (string)navElementState[ItemPanelOptionStateKey];
            m_lastTabVisited = category;
            CreateSelectedSectionElements(category);
        }
        else if(navElementState.ContainsKey(ItemPanelItemStateKey) && m_currentState == EStates.SelectingItem) {
            Item item = navElementState[ItemPanelItemStateKey] as Item;
            m_itemDescription.SetItem(item);
        }
    }

    /// <summary>
    /// Rebuilds the grid for one category. If the container or prefab is missing it returns before
    /// destroying anything, so the previous elements stay; an unknown option leaves the list empty
    /// and only clears the grid.
    /// </summary>
    private void CreateSelectedSectionElements(string option) {
        if(m_itemContainerPanel == null || m_itemContainerPanel.ItemContainer == null) {
            return;
        }

        if(m_itemPrefab == null) {
            return;
        }

        DestroyRuntimeNavElements();

        var sectionItemList = new List<Item>();

        switch(option) {
            case ItemPanelOverviewState:
                sectionItemList = GameUtils.Inventory.GetAllItemsAsList();
                break;

            case ItemPanelConsumablesState:
                var consumableList = new List<Item>();
                var allItemList = GameUtils.Inventory.GetAllItemsAsList();
                foreach(Item consumable in allItemList) {
                    if(consumable.Data.UsableInWorld) {
                        consumableList.Add(consumable);
                    }
                }
                sectionItemList = consumableList;
                break;

            case ItemPanelKeyState:
                sectionItemList = GameUtils.Inventory.GetAllItemsOfType(EItemType.KeyItem);
                break;

            // Equipment lists weapons, then armor, then accessories, then helmets.
            case ItemPanelEquipmentState:
                var weapons = GameUtils.Inventory.GetAllItemsOfType(EItemType.Weapon);
                var armor = GameUtils.Inventory.GetAllItemsOfType(EItemType.Armor);
                var accessories = GameUtils.Inventory.GetAllItemsOfType(EItemType.Accessory);
                var helmets = GameUtils.Inventory.GetAllItemsOfType(EItemType.Helmet);

                sectionItemList = new List<Item>();
                sectionItemList.AddRange(weapons);
                sectionItemList.AddRange(armor);
                sectionItemList.AddRange(accessories);
                sectionItemList.AddRange(helmets);
                break;

            default:
                break;
        }
        // Keeps the first item per DataID and skips null entries and notes; for example two
        // entries sharing one DataID plus one key item on the Overview tab yield two elements. One
        // element per DataID also keeps the overridden nav ids distinct.
        var listedDataIds = new Dictionary<string, bool>();
        foreach(var item in sectionItemList) {
            if(item == null || item.Data == null) {
                continue;
            }
            if(item.Data.Type == EItemType.Note) {
                continue;
            }
            if(listedDataIds.ContainsKey(item.DataID)) {
                continue;
            }
            CreateNavigationItem(item);
            listedDataIds.Add(item.DataID, true);
        }
        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.Default2x2MatrixNavigation);
    }

    private void CreateNavigationItem(Item item) {
        var element = Instantiate(m_itemPrefab);
        element.transform.SetParent(m_itemContainerPanel.ItemContainer);
        element.transform.localScale = Vector3.one;
        element.SetItem(item);
        // The DataID serves as both the object name and the nav id, which HandlePortal relies on
        // to find this element.
        element.gameObject.name = item.DataID;

        var navElement = element.GetComponent<UINavElement>();
        navElement.OverrideId(item.DataID);
        AddRuntimeNavElement(navElement);
        navElement.SetState(ItemPanelItemStateKey, item);
    }

    /// <summary>
    /// Rebuilds the grid of the last visited tab; HandlePortal passes this method so the selection
    /// is kept across the rebuild.
    /// </summary>
    public override void Refresh() {
        CreateSelectedSectionElements(m_lastTabVisited);
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false) {
        base.OnBackPressed(view, true);

        //Back from tab selection
        if(m_currentState == EStates.SelectingTab) {
            Hide();
            RefreshParentView();
        }
        //Back from item selection
        else if(m_currentState == EStates.SelectingItem) {
            // Returns focus to the tab the grid came from, or to the default element if none was
            // recorded, and hides the description until an item is focused again.
            if(!string.IsNullOrEmpty(m_lastTabVisited)) {
                SetNavigationActiveOnTarget(m_lastTabVisited);
            }
            else {
                SetNavigationDefault();
            }
            m_itemDescription.gameObject.SetActive(false);
            m_currentState = EStates.SelectingTab;
        }
    }
}
