/*
 * Tags a sprite object with an enemy part identifier and an info UI anchor flag.
 */
using UnityEngine;

public class BattlePartIdBehaviour : MonoBehaviour
{
    public bool IsInfoUIAnchor;
    public EActorPartIdentifier PartIdentifier;

    public SpriteRenderer Renderer { get { return GetComponent<SpriteRenderer>(); } }
}
