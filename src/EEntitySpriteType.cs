/// <summary>
/// Kind of sprite in a TypedSprite pair.
/// </summary>
public enum EEntitySpriteType
{
    None
}
