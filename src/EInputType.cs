/// <summary>
/// Which InputController InputManager switches; None stands for no guarded gameplay input.
/// </summary>
public enum EInputType
{
    None,
    Character,
    UI,
    Battle,
    Sniper,
}
