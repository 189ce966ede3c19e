/// <summary>
/// Holds the string key naming the battlefield prefab entry.
/// </summary>
public class PrefabDatabaseConstants
{
    public const string BattleFieldKey = "BattleField";
}
