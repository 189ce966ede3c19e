using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

/// <summary>
/// Items keyed by unique instance ID, plus a separate map recording which actor has each item
/// equipped.
/// </summary>
[Serializable]
public class Inventory
{
    [SerializeField]
    private Dictionary<string, Item> m_inventoryItems;
    [SerializeField]
    private Dictionary<string, string> m_itemOwners;    // key = itemID, value = actorID

    public Inventory()
    {
        m_inventoryItems = new Dictionary<string, Item>();
        m_itemOwners = new Dictionary<string, string>();
    }

    public void AddMulti(List<Item> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            Add(items[i]);
        }
    }

    /// <summary>
    /// Adding an item whose unique ID is already stored is a no-op that still returns the item.
    /// </summary>
    public Item Add(Item item)
    {
        if (m_inventoryItems.ContainsKey(item.UniqueID))
        {
            return item;
        }

        m_inventoryItems.Add(item.UniqueID, item);
        return item;
    }

    public Item Add(ItemData itemData)
    {
        // Create the item and store it in the inventory
        Item newItem = MonoSingleton<EntityManager>.Instance.CreateItem(itemData);

        if (newItem != null)
        {
            return Add(newItem);
        }

        return null;
    }

    public bool Consume(Item item)
    {
        if (item == null || string.IsNullOrEmpty(item.UniqueID) || string.IsNullOrEmpty(item.DataID))
        {
            return false;
        }

        return Consume(item.UniqueID);
    }

    /// <summary>
    /// Equipped items are never consumed; they must be unequipped first.
    /// </summary>
    public bool Consume(string itemUniqueID)
    {
        if (!Contains(itemUniqueID))
        {
            return false;
        }

        // If we have an item of this type in our inventory
        // and it isn't currently in use by an actor, we'll use it
        // otherwise, cancel the consumption operation
        if (m_itemOwners.ContainsKey(itemUniqueID))
        {
            return false;
        }

        return m_inventoryItems.Remove(itemUniqueID);
    }

    /// <summary>
    /// Removes the first unequipped instance of this data type; returns false if every instance is
    /// equipped or none exist.
    /// </summary>
    public bool Consume(ItemData itemData)
    {
        // Retrieve all keys to loop through the dictionary and make it modifyable
        List<string> keys = new List<string>(m_inventoryItems.Keys);
        foreach (var key in keys)
        {
            Item item = m_inventoryItems[key];
            string ownerOfItem = GetItemOwnerID(item.UniqueID);
            if (ownerOfItem == string.Empty &&
                itemData.ID == item.DataID)
            {
                return m_inventoryItems.Remove(item.UniqueID);
            }
        }

        return false;
    }

    /// <summary>
    /// The first instance that is free or worn by the given actor is consumed; one worn by that
    /// actor is unequipped first.
    /// </summary>
    public bool ForceConsume(ItemData itemData, ActorData actorToUnequip)
    {
        Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(actorToUnequip);

        if (actor == null)
        {
            return false;
        }

        List<Item> items = GetItems(itemData);

        foreach (var item in items)
        {
            if (m_itemOwners.ContainsKey(item.UniqueID) &&
                 m_itemOwners[item.UniqueID] == actorToUnequip.ID)
            {
                UnequipItem(item);
                return Consume(item);
            }
            else if (Consume(item))
            {
                // An instance equipped by a different actor is not consumed, so the search goes
                // on to the next instance.
                return true;
            }
        }

        return false;
    }

    // Check for an item by its instance ID (Not the item id)
    public bool Contains(string itemUniqueID)
    {
        return !string.IsNullOrEmpty(itemUniqueID) && m_inventoryItems.ContainsKey(itemUniqueID);
    }

    public bool Contains(Item item)
    {
        if (item == null)
        {
            return false;
        }

        return Contains(item.UniqueID);
    }

    public int GetAmount(ItemData itemData)
    {
        if (itemData == null)
        {
            return 0;
        }

        int itemCount = 0;
        foreach (KeyValuePair<string, Item> pair in m_inventoryItems)
        {
            if (pair.Value.DataID == itemData.ID)
            {
                itemCount++;
            }
        }

        return itemCount;
    }

    public Item GetItem(string itemUniqueID)
    {
        if (Contains(itemUniqueID))
        {
            return m_inventoryItems[itemUniqueID];
        }

        return null;
    }

    public List<Item> GetItems(ItemData itemData)
    {
        List<Item> items = new List<Item>();
        foreach(KeyValuePair<string, Item> pair in m_inventoryItems)
        {
            if (pair.Value.DataID == itemData.ID)
            {
                items.Add(pair.Value);
            }
        }

        return items;
    }

    public string GetItemOwnerID(string itemUniqueID)
    {
        if (m_itemOwners.ContainsKey(itemUniqueID))
        {
            return m_itemOwners[itemUniqueID];
        }

        return string.Empty;
    }

    public Actor GetItemOwner(Item item)
    {
        if (m_itemOwners.ContainsKey(item.UniqueID))
        {
            string actorID = m_itemOwners[item.UniqueID];
            return MonoSingleton<EntityManager>.Instance.GetOrCreateActor(actorID);
        }

        return null;
    }

    public bool IsItemInUse(string itemUniqueID)
    {
        string ownerID = GetItemOwnerID(itemUniqueID);
        return !string.IsNullOrEmpty(ownerID);
    }

    public Dictionary<string, Item> GetAllItems()
    {
        return m_inventoryItems;
    }

    public List<Item> GetAllItemsAsList()
    {
        List<Item> itemList = new List<Item>();

        foreach (KeyValuePair<string, Item> pair in m_inventoryItems)
        {
            itemList.Add(pair.Value);
        }

        return itemList;
    }

    public List<Item> GetItemsAsGroup(ItemData itemData)
    {
        List<Item> itemList = new List<Item>();

        foreach (KeyValuePair<string, Item> pair in m_inventoryItems)
        {
            if (pair.Value.DataID == itemData.ID)
            {
                itemList.Add(pair.Value);
            }
        }

        return itemList;
    }

    public List<Item> GetAllItemsOfType(EItemType itemType)
    {
        List<Item> itemsOfType = new List<Item>();

        foreach (KeyValuePair<string, Item> pair in m_inventoryItems)
        {
            if (pair.Value.Data == null)
            {
                continue;
            }

            if (pair.Value.Data.Type == itemType)
            {
                itemsOfType.Add(pair.Value);
            }
        }

        return itemsOfType;
    }

    /// <summary>
    /// An empty actorID skips the actor filter; an item with an empty ActorEquipList is equippable
    /// by any actor.
    /// </summary>
    public List<Item> GetAllEquipItemsOfType(EItemType itemType, string actorID = "", bool inUse = false)
    {
        List<Item> itemsOfType = new List<Item>();

        foreach (KeyValuePair<string, Item> pair in m_inventoryItems)
        {
            if (pair.Value.Data == null)
            {
                continue;
            }

            Item item = pair.Value;

            if (!string.IsNullOrEmpty(actorID))
            {
                if (item.Data.ActorEquipList.Count > 0)
                {
                    ActorData actorData = item.Data.ActorEquipList.Find(x => x.ID.Equals(actorID));
                    if (actorData == null)
                    {
                        continue;
                    }
                }
            }

            // inUse false returns only unequipped items, true only equipped ones.
            if (item.Data.Type == itemType && IsItemInUse(item.UniqueID) == inUse)
            {
                itemsOfType.Add(item);
            }
        }

        return itemsOfType;
    }

    /// <summary>
    /// Initialize every item stored in the inventory.
    /// This is an inconvenient hack made necessary by deserialization.
    /// If serialization/deserialization in fullSerializer were to allow
    /// constructors, then recreating the object would also allow us
    /// to call Initialize() properly inside the constructors.
    /// </summary>
    public void InitializeInventory()
    {
        foreach (KeyValuePair<string, Item> pair in m_inventoryItems)
        {
            pair.Value.InitializeFromData();
        }
    }
    /// <summary>
    /// Creates a new instance each call, so repeated calls add duplicates rather than reusing one.
    /// </summary>
    public void EquipAndAddItem(Actor actor, ItemData itemData)
    {
        if (actor == null || itemData == null)
        {
            return;
        }

        Item item = MonoSingleton<EntityManager>.Instance.CreateItem(itemData);
        Add(item);
        EquipItem(actor, item);
    }

    /// <summary>
    /// Equips an actor with an item of an armor/weapon/accessory-type stored in the inventory.
    /// Also removes any other items of the same type that may be equipped on the same actor.
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="item"></param>
    public void EquipItem(Actor actor, Item item)
    {
        if (actor == null || item == null)
        {
            return;
        }

        // If we're not holding the item to be equipped, fail
        if (!Contains(item.UniqueID))
        {
            return;
        }

        // If the item won't be equipped (it won't fit in a slot)
        if (item.Data.Type != EItemType.Weapon
            && item.Data.Type != EItemType.Armor
            && item.Data.Type != EItemType.Helmet
            && item.Data.Type != EItemType.Accessory)
        {
            return;
        }

        // Find any existing items of the same type that the actor is wearing
        foreach(KeyValuePair<string, string> pair in m_itemOwners)
        {
            if (pair.Value == actor.ID)
            {
                Item wornItem = m_inventoryItems[pair.Key];
                if (wornItem.Data.Type == item.Data.Type &&
                    wornItem.UniqueID != item.UniqueID)
                {
                    UnequipItem(wornItem);
                    break;
                }
            }            
        }

        // Reassigning an item from another actor reverses its stat modifiers on that actor and
        // refreshes its stats.
        if (m_itemOwners.ContainsKey(item.UniqueID))
        {
            Actor ownerActor = GetItemOwner(item);
            m_itemOwners[item.UniqueID] = actor.ID;

            if(ownerActor != null && ownerActor.ID != actor.ID)
            {
                ApplyItemStatChange(ownerActor, item, false);
                ownerActor.ActorDataUpdated();
                ownerActor.PersistentStats.UpdateStats(ownerActor);
            }
        }
        else
        {
            m_itemOwners.Add(item.UniqueID, actor.ID);
        }

        ApplyItemStatChange(actor, item, true);
        actor.ActorDataUpdated();
        actor.PersistentStats.UpdateStats(actor);
    }

    /// <summary>
    /// Removes an item from its owner (if it has an owner). The item itself is not removed from the inventory, though.
    /// </summary>
    /// <param name="item"></param>
    public void UnequipItem(Item item)
    {
        if (item == null || string.IsNullOrEmpty(item.UniqueID))
        {
            return;
        }

        if (m_itemOwners.ContainsKey(item.UniqueID))
        {
            string ownerID = GetItemOwnerID(item.UniqueID);

            m_itemOwners.Remove(item.UniqueID);

            Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(ownerID);
            ApplyItemStatChange(actor, item, false);
            if (actor != null)
            {
                actor.ActorDataUpdated();
                actor.PersistentStats.UpdateStats(actor);
            }
        }
    }

    /// <summary>
    /// Adds or subtracts only the hp and morale modifiers; e.g. an hp modifier of 5 gives +5 on
    /// equip and -5 on unequip.
    /// </summary>
    private void ApplyItemStatChange(Actor actor, Item item, bool isEquip)
    {
        if (actor == null || item == null)
        {
            return;
        }

        ItemStatModifier hpModifier = item.Data.GetStatModifier("hp");
        if (hpModifier != null)
        {
            int statChange = isEquip ? hpModifier.Quantity : -hpModifier.Quantity;
            actor.PersistentStats.AddToStat("hp", statChange);
        }

        ItemStatModifier moraleModifier = item.Data.GetStatModifier("morale");
        if (moraleModifier != null)
        {
            int statChange = isEquip ? moraleModifier.Quantity : -moraleModifier.Quantity;
            actor.PersistentStats.AddToStat("morale", statChange);
        }
    }

    public List<Item> GetEquippedItems(Actor actor)
    {
        List<Item> equipList = new List<Item>();
        foreach (var owner in m_itemOwners)
        {
            if (owner.Value == actor.ID)
            {
                if (m_inventoryItems.ContainsKey(owner.Key))
                {
                    Item equippedItem = m_inventoryItems[owner.Key];
                    equipList.Add(equippedItem);
                }
            }
        }
        return equipList;
    }

    public Item GetEquippedItem(Actor actor, EItemType type)
    {
        foreach (var owner in m_itemOwners)
        {
            if (owner.Value == actor.ID)
            {
                if (m_inventoryItems.ContainsKey(owner.Key) && (m_inventoryItems[owner.Key].Data).Type == type)
                {
                    Item item = m_inventoryItems[owner.Key];
                    return item;
                }
            }
        }
        return null;
    }

    public void ResetInventory()
    {
        m_inventoryItems = new Dictionary<string, Item>();
        m_itemOwners = new Dictionary<string, string>();
    }
}
