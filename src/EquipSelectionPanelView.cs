/*
 * Right-hand side of the pause-menu equip screen: it shows a description of the visited slot's
 * item and, when a slot is pressed, lists inventory items that can replace it. The "item-pressed"
 * message stores the actor and the item currently in the slot, and the later handlers read those
 * fields. Choosing a listed item equips it on the stored actor, clears the list and broadcasts
 * "item-selected". Going back clears the list and broadcasts "selection-back-pressed". List
 * entries are runtime nav elements created from a prefab, one per item data id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipSelectionPanelView : BaseView
{
	public override ViewType ViewType
	{
		get
		{
			return ViewType.PauseMenuEquipSelectionPanel;
		}
	}

	public override void HandleMessage(string message, Dictionary<string, object> messageData, bool stopPropagation = false)
	{
		base.HandleMessage(message, messageData, stopPropagation);
		if (message == "item-visited" && messageData.ContainsKey("equip-item"))
		{
			Item item = messageData["equip-item"] as Item;
			// A slot with nothing equipped carries a null item, which clears the description
			// instead of showing one.
			if (item != null)
			{
				this.m_equipDescription.SetItem(item);
			}
			else
			{
				this.m_equipDescription.ClearDescription();
			}
		}
		if (message == "actor-tab-visited")
		{
			this.m_equipDescription.ClearDescription();
		}
		if (message == "item-pressed" && messageData.ContainsKey("equip-item") && messageData.ContainsKey("target-actor") && messageData.ContainsKey("option"))
		{
			Item equippedItem = messageData["equip-item"] as Item;
			Actor actor = messageData["target-actor"] as Actor;
			string slotName = messageData["option"] as string;
			// These fields must be set before CreateEquipItems, which reads m_targetItem to skip
			// the equipped item, and before any list entry is visited or chosen.
			this.m_targetActor = actor;
			this.m_targetItem = equippedItem;
			this.m_targetSlot = slotName;
			this.CreateEquipItems(actor, equippedItem, slotName);
			base.SetNavigationDefaultOnRuntimeElement();
		}
	}

	private void CreateEquipItems(Actor targetActor, Item targetItem, string slotName)
	{
		if (this.m_itemsContainer == null)
		{
			return;
		}
		if (this.m_equipItemPrefab == null)
		{
			return;
		}
		// Entries from a previous list are removed first so repeated presses do not stack lists.
		base.DestroyRuntimeNavElements();
		List<Item> equipItems;
		// With an item in the slot, its own type drives the query. An empty slot falls back to the
		// type named by the slot, so "HelmetSlot" asks for helmets.
		if (targetItem != null)
		{
			equipItems = GameUtils.Inventory.GetAllEquipItemsOfType(targetItem.Data.Type, targetActor.ID, false);
		}
		else
		{
			equipItems = GameUtils.Inventory.GetAllEquipItemsOfType(this.GetItemTypeFromSlotName(slotName), targetActor.ID, false);
		}
		// Only the first item of each DataID is listed, so two copies of the same armor give one
		// entry. Items whose Data.ID matches the equipped item are left out entirely.
		HashSet<string> listedDataIds = new HashSet<string>();
		if (equipItems.Count > 0)
		{
			foreach (Item item in equipItems)
			{
				if (this.m_targetItem == null || this.m_targetItem.Data.ID != item.Data.ID)
				{
					if (!listedDataIds.Contains(item.DataID))
					{
						if (item.Data.Type == EItemType.Weapon || item.Data.Type == EItemType.Armor || item.Data.Type == EItemType.Helmet || item.Data.Type == EItemType.Accessory)
						{
							this.CreateEquipItem(item);
							listedDataIds.Add(item.DataID);
						}
					}
				}
			}
			base.ApplyNavigationOverrideToRuntimeNavElements(new Action<UINavElement, int, List<UINavElement>>(NavigationTemplates.Default2x2MatrixNavigation));
			// The click or negative sound depends on whether the query returned anything, not on
			// how many entries survived the filters.
			MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
		}
		else
		{
			MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");
		}
	}

	/// <summary>
	/// Unknown or null names fall through to Weapon, the same result as "WeaponSlot".
	/// </summary>
	private EItemType GetItemTypeFromSlotName(string name)
	{
		if (!(name == "WeaponSlot"))
		{
			if (!(name == "ArmorSlot"))
			{
				if (!(name == "HelmetSlot"))
				{
					if (!(name == "AccessorySlot"))
					{
						return EItemType.Weapon;
					}
					return EItemType.Accessory;
				}
				else
				{
					return EItemType.Helmet;
				}
			}
			else
			{
				return EItemType.Armor;
			}
		}
		return EItemType.Weapon;
	}

	private void CreateEquipItem(Item item)
	{
		UIEquipInventoryItem uiItem = UnityEngine.Object.Instantiate<UIEquipInventoryItem>(this.m_equipItemPrefab);
		uiItem.transform.SetParent(this.m_itemsContainer.transform);
		// Reparenting keeps the world transform by default, which can change the local scale, so
		// the scale is reset to one.
		uiItem.transform.localScale = Vector3.one;
		uiItem.SetEquipItem(item);
		uiItem.HideStatDifference();
		UINavElement navElement = uiItem.GetComponent<UINavElement>();
		// The DataID becomes the element id; the per-DataID filter in CreateEquipItems keeps these
		// ids distinct within one list.
		navElement.OverrideId(item.DataID);
		base.AddRuntimeNavElement(navElement);
		navElement.SetState<Item>("equip-item", item);
		navElement.SetState<UIEquipInventoryItem>("ui-item", uiItem);
	}

	public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
	{
		if (navElementState.ContainsKey("equip-item"))
		{
			Item targetItem = navElementState["equip-item"] as Item;
			// Equips onto the actor stored from "item-pressed". The list is destroyed before
			// broadcasting, so the navigation panel can rebuild its slots and take focus back.
			GameUtils.Inventory.EquipItem(this.m_targetActor, targetItem);
			Dictionary<string, object> messageData = new Dictionary<string, object>();
			messageData.Add("affected-actor", this.m_targetActor);
			base.DestroyRuntimeNavElements();
			base.BroadcastMessageToNeighbors("item-selected", messageData);
		}
	}

	public override void Hide()
	{
	}

	public override void OnNavElementVisited(Dictionary<string, object> navElementState)
	{
		if (navElementState.ContainsKey("ui-item"))
		{
			// Every entry's comparison is hidden first, so only the visited entry shows its stat
			// difference against the item currently in the slot.
			base.ApplyFnToAllRuntimeNavElements(new Action<UINavElement>(this.HideUIEquipInventoryItemStatDifference));
			UIEquipInventoryItem uiItem = navElementState["ui-item"] as UIEquipInventoryItem;
			uiItem.ShowStatDifference(this.m_targetItem);
		}
	}

	private void HideUIEquipInventoryItemStatDifference(UINavElement navElement)
	{
		navElement.GetComponent<UIEquipInventoryItem>().HideStatDifference();
	}

	public override void Prepare()
	{
	}

	public override void Refresh()
	{
	}

	public override void Show()
	{
	}

	public override void OnBackPressed(BaseView view, bool stopPropagation = false)
	{
		// Propagation is always stopped here, whatever the caller passed.
		base.OnBackPressed(view, true);
		base.DestroyRuntimeNavElements();
		base.BroadcastMessageToNeighbors("selection-back-pressed", null);
	}

	private const string WeaponSlotState = "WeaponSlot";

	private const string ArmorSlotState = "ArmorSlot";

	private const string HelmetSlotState = "HelmetSlot";

	private const string AccessorySlotState = "AccessorySlot";

	private const string EquipItemStateKey = "equip-item";

	private const string UIItemStateKey = "ui-item";

	private const string TargetActorStateKey = "target-actor";

	private const string OptionStateKey = "option";

	private const string ItemVisitedMessageKey = "item-visited";

	private const string ItemSelectedMessageKey = "item-selected";

	private const string ActorTabVisitedMessageKey = "actor-tab-visited";

	private const string ItemPressedMessageKey = "item-pressed";

	private const string SelectionBackPressedMessageKey = "selection-back-pressed";

	private const string AffectedActorMessageStateKey = "affected-actor";

	[SerializeField]
	private GameObject m_itemsContainer;

	[SerializeField]
	private UIEquipInventoryItem m_equipItemPrefab;

	[Header("Equip Selection Preview")]
	[SerializeField]
	private UIInventoryItem m_equipDescription;

	private Actor m_targetActor;

	private Item m_targetItem;

	private string m_targetSlot;
}
