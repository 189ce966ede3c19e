/*
 * ScriptableObject asset that defines one kind of item: its ID, type, texts, icons, usage flags,
 * equip restrictions, stat modifiers and ability. Item instances keep this ID and fetch the asset
 * again after loading, and Inventory reads Type, ActorEquipList and the hp and morale modifiers
 * when it equips items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Items/Item Data")]
public class ItemData : ScriptableObject, IIdentifiable
{
    [SerializeField]
    private string m_id;
    [SerializeField]
    private EItemType m_type;

    [SerializeField]
    private string m_name;
    [SerializeField]
    private string m_description;

    [SerializeField]
    private Sprite m_mainIcon;
    [SerializeField]
    private Sprite m_secondaryIcon;

    [SerializeField]
    private bool m_usableInBattle;
    [SerializeField]
    private bool m_usableInWorld;

    [SerializeField]
    private bool m_consumeAfterUse;

    [SerializeField]
    private List<string> m_blacklistedActors;

    [SerializeField]
    private List<ActorData> m_actorEquipList;

    [SerializeField]
    private List<ItemStatModifier> m_itemStatModifiers;

    [SerializeField]
    private AbilityEffectData m_itemAbility;

    public string ID
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public EItemType Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public string Name
    {
        // Name and Description return the stored text through GetLocalizedFieldOrDefault, while
        // their setters store the raw value.
        get { return m_name.GetLocalizedFieldOrDefault(); }
        set { m_name = value; }
    }

    public string Description
    {
        get { return m_description.GetLocalizedFieldOrDefault(); }
        set { m_description = value; }
    }

    public Sprite MainIcon
    {
        get { return m_mainIcon; }
        set { m_mainIcon = value; }
    }

    public Sprite SecondaryIcon
    {
        get { return m_secondaryIcon; }
        set { m_secondaryIcon = value; }
    }

    public bool UsableInBattle
    {
        get { return m_usableInBattle; }
        set { m_usableInBattle = value; }
    }

    public bool UsableInWorld
    {
        get { return m_usableInWorld; }
        set { m_usableInWorld = value; }
    }

    /// <summary>
    /// Returns the live list, so a caller that changes it changes the asset.
    /// </summary>
    public List<ItemStatModifier> ItemStatModifiers
    {
        get { return m_itemStatModifiers; }
    }

    /// <summary>
    /// Inventory.GetAllEquipItemsOfType treats an empty list as no actor restriction; otherwise it
    /// skips the item for actors whose ID is not in this list.
    /// </summary>
    public List<ActorData> ActorEquipList
    {
        get { return m_actorEquipList; }
    }

    public List<string> BlacklistedActors
    {
        get { return m_blacklistedActors; }
        set { m_blacklistedActors = value; }
    }

    public bool ConsumeAfterUse
    {
        get { return m_consumeAfterUse; }
        set { m_consumeAfterUse = value; }
    }

    public AbilityEffectData ItemAbility
    {
        get { return m_itemAbility; }
        set { m_itemAbility = value; }
    }

    /// <summary>
    /// Starts every list empty, so Find and Count never meet a null list on a fresh instance; the
    /// default strings are placeholders.
    /// </summary>
    public ItemData()
    {
        m_id = "default id";
        m_name = "default name";
        m_description = "default description";
        m_itemStatModifiers = new List<ItemStatModifier>();
        m_actorEquipList = new List<ActorData>();
        m_blacklistedActors = new List<string>();
    }

    /// <summary>
    /// Returns the first modifier whose StatID equals statId exactly, or null when none matches;
    /// Inventory adds its Quantity for "hp" and "morale" on equip and subtracts it on unequip.
    /// </summary>
    public ItemStatModifier GetStatModifier(string statId)
    {
        return m_itemStatModifiers.Find(x => x.StatID.Equals(statId));
    }
}
