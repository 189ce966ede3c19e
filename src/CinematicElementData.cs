/*
 * Empty asset type whose instances, and their names, Cinematic uses as element keys.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Sybevik/Data/Cinematic Element Data")]
public class CinematicElementData : ScriptableObject
{
}
