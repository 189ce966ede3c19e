using UnityEngine;

/// <summary>
/// Condition asset of an enemy AI node; every condition of a node must pass before it acts.
/// </summary>
public abstract class AICondition : ScriptableObject
{
    public abstract bool Decide(int turn, BattleActorEnemy source, BattleField field);
}
