/// <summary>
/// Timing of a batch of battle animations: one after another, or together waiting for the shortest,
/// the longest or not at all.
/// </summary>
public enum EBattleAnimationMode
{
    SequentialTime,
    MinTime,
    MaxTime,
    NoTime,
}
