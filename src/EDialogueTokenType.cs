/// <summary>
/// Inline dialogue commands: {t=seconds} pause, {po=trigger} portrait animation, {c=trigger}
/// cinematic, {ce=element=trigger} cinematic element.
/// </summary>
public enum EDialogueTokenType
{
    Unknow,
    PauseTime,
    PortraitAnim,
    Cinematic,
    CinematicElement,
}
