/// <summary>
/// How an enemy AI action picks its target among the allies.
/// </summary>
public enum EAITargetType
{
    Random,
    HighestHP,
    LowestHP,
    HighestMorale,
    LowestMorale,
    SpecificTarget,
}
