/*
 * Passes only on the one turn number equal to the configured value, so a node gated by it can fire
 * on that turn alone.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/AI/Conditions/Specific Turn")]
public class AISpecificTurnCondition : AICondition
{
    [SerializeField]
    private int m_activateTurn;

    public override bool Decide(int turn, BattleActorEnemy source, BattleField field)
    {
        return m_activateTurn == turn;
    }
}
