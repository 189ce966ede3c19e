/*
 * Condition that counts living actors on the sides selected in the asset and passes when the count
 * reaches the configured quantity.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName ="Sybevik/Data/AI/Conditions/Number Of Actors Alive Condition")]
public class AINumberOfAliveCondition : AICondition
{
    [SerializeField]
    private bool m_checkInAllies;

    [SerializeField]
    private bool m_checkInEnemies;

    [SerializeField]
    private int m_quantity;

    public override bool Decide(int turn, BattleActorEnemy source, BattleField field)
    {
        int aliveActors = 0;

        if (m_checkInAllies)
        {
            foreach(BattleActor ally in field.BattleAlliesAlive)
            {
                if (!ally.Stats.IsDead)
                {
                    aliveActors++;
                }
            }
        }

        if (m_checkInEnemies)
        {
            foreach (BattleActorEnemy enemy in field.BattleEnemiesAlive)
            {
                if (!enemy.Stats.IsDead)
                {
                    aliveActors++;
                }
            }
        }

        // When neither side is selected the count stays 0, so the condition passes only if
        // m_quantity is 0 or less. For example, allies only, three alive and a quantity of 2 gives
        // 3 >= 2, which is true.
        return aliveActors >= m_quantity;
    }
}
