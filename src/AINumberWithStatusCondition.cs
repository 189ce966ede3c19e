/*
 * Condition that counts living actors carrying a chosen status on the selected sides and passes
 * when that count reaches the configured quantity.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName ="Sybevik/Data/AI/Conditions/Actors With Status")]
public class AINumberWithStatusCondition : AICondition
{
    [SerializeField]
    private bool m_checkInAllies;

    [SerializeField]
    private bool m_checkInEnemies;

    [SerializeField]
    private ECharacterStatusType m_targetStatus;

    [SerializeField]
    private int m_quantity;

    public override bool Decide(int turn, BattleActorEnemy source, BattleField field)
    {
        // Unlike the alive-count condition, selecting no side fails outright instead of comparing
        // a zero count.
        if (!m_checkInAllies && !m_checkInEnemies)
        {
            return false;
        }

        int currentActorsWithStatus = 0;
        if (m_checkInAllies)
        {
            foreach (BattleActor ally in field.BattleAlliesAlive)
            {
                if (ally.StatusEffects.HasStatus(m_targetStatus))
                {
                    currentActorsWithStatus++;
                }
            }
        }
        if (m_checkInEnemies)
        {
            foreach (BattleActorEnemy enemy in field.BattleEnemiesAlive)
            {
                if (enemy.StatusEffects.HasStatus(m_targetStatus))
                {
                    currentActorsWithStatus++;
                }
            }
        }

        // The comparison includes equality: with a quantity of 2, exactly two actors with the
        // status pass. A quantity of 0 or less passes whenever at least one side is selected.
        return currentActorsWithStatus >= m_quantity;
    }
}
