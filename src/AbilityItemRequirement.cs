/*
 * A ScriptableObject asset that holds an item ID, a quantity and an icon sprite.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Sybevik/Data/Abilities/Ability Item Requirement")]
public class AbilityItemRequirement : ScriptableObject
{
    public int Quantity;
    public Sprite IconRequirement;
    public string ItemID;
}
