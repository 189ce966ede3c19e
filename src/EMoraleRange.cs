/// <summary>
/// Morale bands, lowest first. The names are the option keys of ChoiceWithMoraleAction.
/// </summary>
public enum EMoraleRange
{
    Min,
    Low,
    Medium,
    High,
    Max,
}
