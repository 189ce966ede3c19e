using System;
using UnityEngine;

/// <summary>
/// The item given after a won battle and how many of it.
/// </summary>
[Serializable]
public class ItemReward
{
    [SerializeField]
    private ItemData m_item;

    [SerializeField]
    private int m_quantity = 1;

    public ItemData Item { get { return m_item; } }
    public int Quantity { get { return m_quantity; } }
}
