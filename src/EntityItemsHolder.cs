/*
 * Keeps item assets in a serialized list and, after InitializeHolder, finds them by ID through a
 * dictionary. GameDataManager.GetItem forwards here.
 */
using System.Collections.Generic;

using UnityEngine;

public class EntityItemsHolder : AbstractHolder
{
    [SerializeField]
    private List<ItemData> m_items;

    private Dictionary<string, ItemData> m_itemsDic;

    public override void AddDataToHold<T>(T data) =>
        m_items.Add(data as ItemData);

    /// <summary>
    /// Returns null unless T is exactly ItemData.
    /// </summary>
    public override List<T> GetAll<T>() =>
        m_items as List<T>;

    public ItemData GetItemData(string id)
    {
        if (m_itemsDic.ContainsKey(id))
        {
            return m_itemsDic[id];
        }

        return null;
    }

    public override void InitializeHolder()
    {
        m_itemsDic = new Dictionary<string, ItemData>();
        foreach (var item in m_items)
        {
            if (item == null)
            {
                continue;
            }

            // Null entries are skipped, and a repeated ID keeps its first item.
            if (!m_itemsDic.ContainsKey(item.ID))
                m_itemsDic.Add(item.ID, item);
        }
    }
}
