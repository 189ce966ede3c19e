/// <summary>
/// How an entity answers the action button: not at all, by turning to the player, by playing its
/// interaction animation, or both.
/// </summary>
public enum EEntityInteraction
{
    Static,
    Look,
    Animate,
    Look_Animate
}
