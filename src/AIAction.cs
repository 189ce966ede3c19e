using UnityEngine;

/// <summary>
/// What an enemy AI node does on its turn. It appends to the battle sequence and does not play it.
/// </summary>
public abstract class AIAction : ScriptableObject
{
    public abstract void Act(int turn, BattleActorEnemy source, BattleField field);
}
