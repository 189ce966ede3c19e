/*
 * Lowers HP or morale on several battle actors at once. Each target's damage is calculated through
 * the base class's generic overload and applied immediately. Hurt animations, damage texts, one
 * shared impact effect for all enemy targets and the impact sound are queued as a single group,
 * and its finish callback animates every target's stat bar. For non-weapon abilities, morale
 * damage then queues one message per target.
 */
using UnityEngine;
using DesignPattern.EventManager;
using System.Collections.Generic;
using System;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Logics/Logic Negative Action Multi")]
public class LogicNegativeActionMulti : AbilityLogic
{
    #region FIELDS

    [SerializeField]
    private string m_targetStatId;

    private bool IsTargetingHP
    {
        get
        {
            return m_targetStatId == StatsDataFields.HP_FIELD;
        }
    }

    private bool IsTargetingMorale
    {
        get
        {
            return m_targetStatId == StatsDataFields.MORALE_FIELD;
        }
    }

    #endregion



    #region CALLS

    public override void CallLogicImplementation(BattleActor source, List<BattleActor> targets, BattleField field, AbilityEffectData abilityData)
    {
        Dictionary<BattleActor, int> previousValues = new Dictionary<BattleActor, int>();

        List<BattleAnimationProcess> animationProcess = new List<BattleAnimationProcess>();

        foreach (BattleActor target in targets)
        {
            // Defense comes from the averaged enemy parts or from the ally's equipment, and each
            // target gets its own random variation and critical roll.
            int damageCalculated = CalculateLogicDamageOverTarget(source, target, abilityData, IsTargetingHP);

            // Read before the damage is applied. Dictionary.Add throws on a duplicate key, so each
            // actor may appear only once in targets.
            int previousValue = target.Stats.GetStatValue(m_targetStatId);
            // Keyed by the battle actor, since two copies of an enemy share their ID.
            previousValues.Add(target, previousValue);

            target.Stats.AddToStat(m_targetStatId, -damageCalculated);

            BattleAnimationProcess hurtAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Hurt");

            // Any stat other than morale, HP included, shows the "Damage" text.
            string textState = IsTargetingMorale ? "MoraleDown" : "Damage";

            BattleAnimationProcess animationProcessDamage = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, textState);
            animationProcessDamage.SetAnimationText(damageCalculated.ToString());

            animationProcess.Add(hurtAnimation);
            animationProcess.Add(animationProcessDamage);
        }

        // Collects the transforms of enemy targets only, so allies get no impact effect.
        List<Transform> impactTargets = new List<Transform>();
        foreach (BattleActor target in targets)
            if(target is BattleActorEnemy)
                impactTargets.Add((target as BattleActorEnemy).Behaviour.transform);

        // With only ally targets, no impact process is queued, though the finish callback still
        // calls HideImpactVFX.
        if (impactTargets.Count > 0)
        {
            BattleAnimationProcess impactProcess = BattleAnimationProcess.Create(() =>
            {
                field.World.PlayImpactsVFX(impactTargets);
            });

            animationProcess.Add(impactProcess);
        }

        BattleAnimationProcess impactAudio = BattleAnimationProcess.Create(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
        });
        animationProcess.Add(impactAudio);

        // Current values are read in the callback, after every target has taken damage, so each
        // bar moves from its own old value to its final one.
        field.BattleAnimations.AppendAnimations(animationProcess, EBattleAnimationMode.MaxTime, () => {

            foreach (BattleActor target in targets)
            {
                if (m_targetStatId == StatsDataFields.HP_FIELD)
                {
                    int previousValue = previousValues[target];
                    int currentValue = target.Stats.GetStatValue(m_targetStatId);

                    target.SetStatUI(ActorStatsUI.EStatBarTarget.Top, previousValue, currentValue);
                }
                else if (m_targetStatId == StatsDataFields.MORALE_FIELD)
                {
                    int previousValue = previousValues[target];
                    int currentValue = target.Stats.GetStatValue(m_targetStatId);

                    target.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousValue, currentValue);
                }
            }

            field.World.HideImpactVFX();
        });

        /*VISUAL PROCESS MORAL LOST*/
        if(IsTargetingMorale && !abilityData.IsWeaponAbility)
        {
            // One skippable message per target, queued in target order after the damage group,
            // each naming its target.
            foreach (BattleActor target in targets)
            {
                field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() => {
                    field.UI.DescriptionUI.SetVisible(true);
                    field.UI.DescriptionUI.ShowActorLoseMoraleDescription(target.Data.Name);
                }, 
                () => {
                    field.UI.DescriptionUI.SetVisible(false);
                },BattleDescriptionUI.MESSAGE_DURATION);
            }
        }
    }

    #endregion
}
