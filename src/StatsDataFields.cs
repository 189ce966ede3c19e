/// <summary>
/// Stat keys read by the ability logics; the same IDs as BattleConstants.Stats.
/// </summary>
public static class StatsDataFields
{
    public const string HP_FIELD = BattleConstants.Stats.HPStatID;
    public const string MORALE_FIELD = BattleConstants.Stats.MoraleStatID;
}
