/*
 * Left-hand side of the pause-menu equip screen: four slot elements showing the chosen actor's
 * weapon, armor, helmet and accessory. It reacts to messages from neighbouring views. Visiting an
 * actor tab fills the slots, and an "item-selected" message refills them for the affected actor
 * after an equip change. Visiting a slot broadcasts "item-visited" and pressing it broadcasts
 * "item-pressed", each carrying the slot's state, which EquipSelectionPanelView uses to describe
 * the item or build a replacement list. Focus goes to the default element on an actor tab press,
 * and back to the last visited slot after the selection panel backs out or finishes.
 */
using System;
using System.Collections.Generic;

public class EquipNavigationPanelView : BaseView
{
	public override ViewType ViewType
	{
		get
		{
			return ViewType.PauseMenuEquipNavigationPanel;
		}
	}

	public override void Setup(BaseView parentView = null)
	{
		base.Setup(parentView);
		// The 2x2 matrix template is applied only to elements placed in the scene, not to
		// runtime-created ones, so it covers the slots this view fills in.
		base.UNSAFE_ApplyNavigationOverrideToNonRuntimeNavElements(new Action<UINavElement, int, List<UINavElement>>(NavigationTemplates.Default2x2MatrixNavigation));
	}

	public override void HandleMessage(string message, Dictionary<string, object> messageData, bool stopPropagation = false)
	{
		base.HandleMessage(message, messageData, stopPropagation);
		if (message == "actor-tab-visited" && messageData.ContainsKey("target-actor"))
		{
			Actor actor = messageData["target-actor"] as Actor;
			this.CreateActorEquipment(actor);
		}
		if (message == "actor-tab-pressed")
		{
			base.SetNavigationDefault();
		}
		if (message == "selection-back-pressed")
		{
			base.SetNavigationLastVisited();
		}
		// The slots are rebuilt from the actor's current gear before focus returns, so the slot
		// that was pressed already shows the newly equipped item.
		if (message == "item-selected" && messageData.ContainsKey("affected-actor"))
		{
			Actor affectedActor = messageData["affected-actor"] as Actor;
			this.CreateActorEquipment(affectedActor);
			base.SetNavigationLastVisited();
		}
	}

	private void CreateActorEquipment(Actor actor)
	{
		// Each slot gets the same three state keys. HandleNavElementMessage forwards a press only
		// when all three are present. The "option" value is the slot name, which the selection
		// panel maps to an item type when the slot is empty.
		UINavElement weaponSlot = base.AccessNavElement("WeaponSlot");
		weaponSlot.GetComponent<UIEquipInventoryItem>().SetEquipItem(actor.CurrentWeapon);
		weaponSlot.SetState<Item>("equip-item", actor.CurrentWeapon);
		weaponSlot.SetState<Actor>("target-actor", actor);
		weaponSlot.SetState<string>("option", "WeaponSlot");
		UINavElement armorSlot = base.AccessNavElement("ArmorSlot");
		armorSlot.GetComponent<UIEquipInventoryItem>().SetEquipItem(actor.CurrentArmor);
		armorSlot.SetState<Item>("equip-item", actor.CurrentArmor);
		armorSlot.SetState<Actor>("target-actor", actor);
		armorSlot.SetState<string>("option", "ArmorSlot");
		UINavElement helmetSlot = base.AccessNavElement("HelmetSlot");
		helmetSlot.GetComponent<UIEquipInventoryItem>().SetEquipItem(actor.CurrentHelmet);
		helmetSlot.SetState<Item>("equip-item", actor.CurrentHelmet);
		helmetSlot.SetState<Actor>("target-actor", actor);
		helmetSlot.SetState<string>("option", "HelmetSlot");
		UINavElement accessorySlot = base.AccessNavElement("AccessorySlot");
		accessorySlot.GetComponent<UIEquipInventoryItem>().SetEquipItem(actor.CurrentAccessory);
		accessorySlot.SetState<Item>("equip-item", actor.CurrentAccessory);
		accessorySlot.SetState<Actor>("target-actor", actor);
		accessorySlot.SetState<string>("option", "AccessorySlot");
	}

	public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
	{
		if (navElementState.ContainsKey("target-actor") && navElementState.ContainsKey("equip-item") && navElementState.ContainsKey("option"))
		{
			base.BroadcastMessageToNeighbors("item-pressed", navElementState);
		}
	}

	public override void Hide()
	{
	}

	public override void OnNavElementVisited(Dictionary<string, object> navElementState)
	{
		base.BroadcastMessageToNeighbors("item-visited", navElementState);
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

	/// <summary>
	/// Slot names serve both as nav element ids and as the "option" state value read by
	/// EquipSelectionPanelView.
	/// </summary>
	private const string WeaponSlotState = "WeaponSlot";

	private const string ArmorSlotState = "ArmorSlot";

	private const string HelmetSlotState = "HelmetSlot";

	private const string AccessorySlotState = "AccessorySlot";

	private const string OptionStateKey = "option";

	private const string EquipItemStateKey = "equip-item";

	private const string TargetActorStateKey = "target-actor";

	private const string SelectedItemStateKey = "selected-item";

	private const string ActorTabVisitedMessageKey = "actor-tab-visited";

	private const string ActorTabPressedMessageKey = "actor-tab-pressed";

	private const string ItemVisitedMessageKey = "item-visited";

	private const string ItemPressedMessageKey = "item-pressed";

	private const string SelectionBackPressedMessageKey = "selection-back-pressed";

	private const string ItemSelectedMessageKey = "item-selected";

	private const string TargetActorMessageStateKey = "target-actor";

	private const string AffectedActorMessageStateKey = "affected-actor";
}
