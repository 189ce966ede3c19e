/// <summary>
/// Per-event switches. The name is appended to the event container's name to make the saved
/// switch key, so the names are save data. None means no switch.
/// </summary>
public enum ESelfSwitch
{
    None,
    SelfA,
    SelfB,
    SelfC,
    SelfD
}
