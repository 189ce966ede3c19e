/// <summary>
/// Which animator a battle animation goes to; None runs the process's custom callback instead.
/// </summary>
public enum EBattleAnimationTarget
{
    None,
    Actor,
    Text,
    Ability,
}
