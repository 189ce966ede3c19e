/*
 * Data asset for one stat change an item grants: stat ID, UI label, integer amount and main-stat
 * flag.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Item Stat Modifier")]
public class ItemStatModifier : ScriptableObject
{
    public string StatID;
    public string StatDisplayNameUI;
    public int Quantity;

    public bool IsMainStat;

    public ItemStatModifier()
    {
        StatID = "Default Stat ID";
    }
}
