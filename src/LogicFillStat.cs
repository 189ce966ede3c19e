/*
 * Fills HP or morale by adding the target's maximum of that stat through AddToStat, with its third
 * argument set to true. In battle, the change is made at once and a floating text showing the
 * gained amount is queued. When the text finishes, the matching stat bar animates from the old
 * value to the new one. Outside battle, only the persistent stat changes.
 */
using UnityEngine;
using DesignPattern.EventManager;
using System.Collections.Generic;
using System;

/// <summary>
/// Refills the chosen stat, HP or morale, to the target's maximum of that stat.
/// </summary>
[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Logics/Logic Fill Stat")]
public class LogicFillStat : AbilityLogic
{
    /// <summary>
    /// Compared with HP_FIELD and MORALE_FIELD. Any other value fills by maximum HP, shows the
    /// "MoraleUp" text and updates no bar.
    /// </summary>
    [SerializeField]
    private string m_statId;

    #region CALLS

    public override void CallLogicImplementation(BattleActor source, List<BattleActor> targets, BattleField field, AbilityEffectData abilityData)
    {
        List<BattleAnimationProcess> animationProcess = new List<BattleAnimationProcess>();

        // Values are keyed by the battle actor, since two copies of an enemy share their ID.
        Dictionary<BattleActor, int> previousValues = new Dictionary<BattleActor, int>();

        foreach (BattleActor target in targets)
        {
            // Read before the fill, so the text and the bar can start from the old value.
            int previousValue = target.Stats.GetStatValue(m_statId);

            previousValues.Add(target, previousValue);

            int fillValue = GetFillValue(target);

            target.Stats.AddToStat(m_statId, fillValue, true);

            BattleAnimationProcess animationProcessFill = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, m_statId == StatsDataFields.HP_FIELD ? "Heal" : "MoraleUp");

            // The text shows the maximum minus the old value: with a maximum of 120 and 45 HP
            // left, it reads 75.
            animationProcessFill.SetAnimationText((fillValue - previousValue).ToString());

            animationProcess.Add(animationProcessFill);
        }

        // The bar updates run after all fill texts have finished. Current values are read at that
        // moment, not when the call runs.
        field.BattleAnimations.AppendAnimations(animationProcess, EBattleAnimationMode.MaxTime, () => {

            foreach (BattleActor target in targets)
            {
                if (m_statId == StatsDataFields.HP_FIELD)
                {
                    int previousValue = previousValues[target];

                    int currentValue = target.Stats.GetStatValue(m_statId);

                    // HP animates the top bar and morale the bottom bar.
                    target.SetStatUI(ActorStatsUI.EStatBarTarget.Top, previousValue, currentValue);
                }
                else if (m_statId == StatsDataFields.MORALE_FIELD)
                {
                    int previousValue = previousValues[target];

                    int currentValue = target.Stats.GetStatValue(m_statId);

                    target.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousValue, currentValue);
                }
            }
        });
    }

    public override void CallLogicImplementation(BattleActor source, BattleActor target, BattleField field, AbilityEffectData abilityData)
    {
        int previousValue = target.Stats.GetStatValue(m_statId);

        int fillValue = GetFillValue(target);

        target.Stats.AddToStat(m_statId, fillValue, true);

        // Unlike the multi-target overload, the new value is read right after the fill and
        // captured by the finish callback.
        int currentValue = target.Stats.GetStatValue(m_statId);

        BattleAnimationProcess animationProcessFill = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, m_statId == StatsDataFields.HP_FIELD ? "Heal" : "MoraleUp");

        animationProcessFill.SetAnimationText((fillValue - previousValue).ToString());

        animationProcessFill.SetOnFinishCallback(() => {
            if (m_statId == StatsDataFields.HP_FIELD)
                target.SetStatUI(ActorStatsUI.EStatBarTarget.Top, previousValue, currentValue);
            else if(m_statId == StatsDataFields.MORALE_FIELD)
                target.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousValue, currentValue);
        });

        // Queued alone through the default-props append, not as a MaxTime group.
        field.BattleAnimations.AppendAnimationDefaultProps(animationProcessFill);
    }

    public override void CallLogicImplementation(Actor source, Actor target, AbilityEffectData abilityData)
    {
        int fillValue = GetFillValue(target);

        // Same fill on PersistentStats, with no animation or text.
        target.PersistentStats.AddToStat(m_statId, fillValue, true);
    }

    public override void CallLogicImplementation(Actor source, List<Actor> targets, AbilityEffectData abilityData)
    {
        foreach (Actor target in targets)
            CallLogicImplementation(source, target, abilityData);
    }

    /// <summary>
    /// The fill amount is the maximum of the targeted stat: maximum morale for morale, maximum HP
    /// otherwise.
    /// </summary>
    private int GetFillValue(Actor target)
    {
        return m_statId == StatsDataFields.MORALE_FIELD ? target.PersistentStats.GetMaxMorale() : target.PersistentStats.GetMaxHP();
    }

    /// <summary>
    /// Battle counterpart of the method above: it reads Stats instead of PersistentStats.
    /// </summary>
    private int GetFillValue(BattleActor target)
    {
        return m_statId == StatsDataFields.MORALE_FIELD ? target.Stats.GetMaxMorale() : target.Stats.GetMaxHP();
    }

    #endregion
}
