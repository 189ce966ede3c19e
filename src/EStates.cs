/// <summary>
/// Animation states of grid entities; EntityAnimator keys its animations by state and direction.
/// </summary>
public enum EStates
{
    Idle,
    Walk,
    PushingRocks,
    InteractionIn,
    InteractionLoop,
    InteractionOut,
    Custom1
}
