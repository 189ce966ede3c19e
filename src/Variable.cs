/*
 * Empty asset type for event variables; other actions look values up by its asset name.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Sybevik/ActionEvent/02 - Create EventVariable")]
public class Variable : ScriptableObject
{
}
