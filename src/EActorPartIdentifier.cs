/// <summary>
/// Targetable body part of an enemy; body is the default target.
/// </summary>
public enum EActorPartIdentifier
{
    body,
    head,
    arms,
    legs,
}
