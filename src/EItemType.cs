/// <summary>
/// Item category; Weapon, Armor, Helmet and Accessory are the equipment slots.
/// </summary>
public enum EItemType
{
    Consumable,
    KeyItem,
    Note,
    Weapon,
    Armor,
    Helmet,
    Accessory
}
