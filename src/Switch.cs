/*
 * Empty asset type for event switches, creatable from the Unity asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Sybevik/ActionEvent/02 - Create EventSwitch")]
public class Switch : ScriptableObject
{
}
