/*
 * Runtime instance of an item that pairs an ItemData asset with a fresh unique ID, the key
 * Inventory files it under. The data ID is stored beside the asset so that InitializeFromData,
 * called for every item by Inventory.InitializeInventory, can fetch the asset again from
 * GameDataManager.
 */
using System;
using FullSerializer;
using UnityEngine;

[Serializable]
public class Item
{
    private ItemData m_data;

    [SerializeField]
    private string m_id;
    [SerializeField]
    private string m_uniqueID;

    public ItemData Data
    {
        get { return m_data; }
    }

    public string DataID
    {
        get { return m_id; }
    }

    public string UniqueID
    {
        get { return m_uniqueID; }
    }

    public Item(ItemData data)
    {
        this.m_data = data;
        this.m_uniqueID = Guid.NewGuid().ToString("N");
        this.m_id = data.ID;
    }

    /// <summary>
    /// Returns the first modifier flagged IsMainStat, or else the list's first entry, so the item
    /// needs at least one modifier.
    /// </summary>
    public ItemStatModifier GetMainStatModifier()
    {
        ItemStatModifier stat = m_data.ItemStatModifiers.Find(x => x.IsMainStat);
        if (stat)
        {
            return stat;
        }

        return m_data.ItemStatModifiers[0];
    }

    /// <summary>
    /// BACK UP MANUAL MethodSurrogate for deserialization
    /// </summary>
    public void InitializeFromData()
    {
        if (!string.IsNullOrEmpty(m_id))
        {
            m_data = MonoSingleton<GameDataManager>.Instance.GetItem(m_id);
        }
    }
}
