/*
 * Lowers one stat, HP or morale, on a target by an amount from the base class damage calculation.
 * There are three entry points: an enemy body part, which may also paralyze; any battle actor; and
 * an actor outside battle. In battle, paralysis and damage are applied at once. Then the hurt
 * animation, damage text, impact effect and sound are queued as one group; its finish callback
 * moves the stat bar from the old value to the new one and hides the impact effect. Messages for
 * morale loss and paralysis follow.
 */
using UnityEngine;
using DesignPattern.EventManager;
using System.Collections.Generic;
using System;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Logics/Logic Negative Action")]
public class LogicNegativeAction : AbilityLogic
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


    public override void CallLogicImplementation(BattleActor source, BattleActorEnemy target, EActorPartIdentifier partID , BattleField field, AbilityEffectData abilityData)
    {
        BattleActorPart targetPart = target.GetPart(partID);

        bool isParalysed = false;

        // Paralysis is rolled only for parts marked as paralyze targets.
        // field.ForceParalyzeEnemies makes it happen even when the roll fails.
        if (targetPart.IsParalyzeTarget)
            isParalysed = CheckParalysis() || field.ForceParalyzeEnemies;

        // Added for one turn, before the damage is calculated.
        if (isParalysed)
            target.StatusEffects.AddStatus(ECharacterStatusType.Paralysis, 1);

        // When HP is targeted, the chosen part's defense is subtracted from the base factor; for
        // morale the defense is 0. Attack, random variation, and the demoralized and critical
        // factors then apply.
        int damageCalculated = CalculateLogicDamageOverTarget(source, target, partID, abilityData, IsTargetingHP);

        int previousValue = target.Stats.GetStatValue(m_targetStatId);

        // Damage is applied as a negative addition. The value is read before and after, so the bar
        // can animate from previous to current.
        target.Stats.AddToStat(m_targetStatId, -damageCalculated);

        int currentValue = target.Stats.GetStatValue(m_targetStatId);

        BattleAnimationProcess impactProcess = BattleAnimationProcess.Create(() =>
        {
            field.World.PlayImpactOnCrosshair();
        });

        BattleAnimationProcess hurtAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Hurt");

        // Any stat other than morale, HP included, shows the "Damage" text.
        string textState = IsTargetingMorale ? "MoraleDown" : "Damage";

        BattleAnimationProcess animationProcessDamage = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, textState);
        animationProcessDamage.SetAnimationText(damageCalculated.ToString());

        BattleAnimationProcess impactAudio = BattleAnimationProcess.Create(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
        });

        field.BattleAnimations.AppendAnimations(new List<BattleAnimationProcess>() { hurtAnimation, animationProcessDamage, impactProcess, impactAudio }, EBattleAnimationMode.MaxTime, () => {

            if (IsTargetingHP)
            {
                target.SetStatUI(ActorStatsUI.EStatBarTarget.Top, previousValue, currentValue);
            }
            else if (IsTargetingMorale)
            {
                target.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousValue, currentValue);
            }

            field.World.HideImpactVFX();
        });


        /*VISUAL PROCESS MORAL LOST*/
        if(!target.IsDead && IsTargetingMorale && !abilityData.IsWeaponAbility)
        {
            // Queued only if IsDead, read after the damage was applied, is false, morale is
            // targeted and the ability is not a weapon ability. So a target killed by this hit
            // gets no morale message.
            field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() => {
                field.UI.DescriptionUI.SetVisible(true);
                field.UI.DescriptionUI.ShowActorLoseMoraleDescription(target.Data.Name);
            }, 
            () => {
                field.UI.DescriptionUI.SetVisible(false);
            },BattleDescriptionUI.MESSAGE_DURATION);
        }

        // This interval is queued whether or not either message is.
        field.BattleAnimations.AppendInterval(0.3f, true, 0.2f);

        /*VISUAL PROCESS PARALYZE*/
        if (!target.IsDead && isParalysed)
        {
            // Also needs IsDead to be false after the damage, so a paralysis rolled on a killing
            // hit is never shown.
            field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() => {
                field.UI.DescriptionUI.SetVisible(true);
                field.UI.DescriptionUI.ShowActorGainStatusEffectDescription(target.Data.Name, ECharacterStatusType.Paralysis.ToString());
            }, 
            () => {
                field.UI.DescriptionUI.SetVisible(false);
            },BattleDescriptionUI.MESSAGE_DURATION);
        }
    }


    public override void CallLogicImplementation(BattleActor source, BattleActor target, BattleField field, AbilityEffectData abilityData)
    {
        // With no part given, HP defense is the average of all part defenses for an enemy. For an
        // ally, it is current defense plus the defense bonus of each equipped item.
        int damageCalculated = CalculateLogicDamageOverTarget(source, target, abilityData, IsTargetingHP);

        int previousValue = target.Stats.GetStatValue(m_targetStatId);

        target.Stats.AddToStat(m_targetStatId, -damageCalculated);

        int currentValue = target.Stats.GetStatValue(m_targetStatId);

        List<BattleAnimationProcess> animationProcess = new List<BattleAnimationProcess>();

        // The impact effect plays only on enemies, at the enemy behaviour's transform. Allies get
        // only the hurt animation, the text and the sound.
        if (target is BattleActorEnemy)
        {
            BattleAnimationProcess impactProcess = BattleAnimationProcess.Create(() =>
            {
                field.World.PlayImpactVFX((target as BattleActorEnemy).Behaviour.transform);
            });

            animationProcess.Add(impactProcess);
        }

        BattleAnimationProcess hurtAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Hurt");
        animationProcess.Add(hurtAnimation);

        string textState = IsTargetingMorale ? "MoraleDown" : "Damage";

        BattleAnimationProcess animationProcessDamage = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, textState);
        animationProcessDamage.SetAnimationText(damageCalculated.ToString());
        animationProcess.Add(animationProcessDamage);

        BattleAnimationProcess impactAudio = BattleAnimationProcess.Create(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
        });
        animationProcess.Add(impactAudio);

        field.BattleAnimations.AppendAnimations(animationProcess, EBattleAnimationMode.MaxTime, () => {

            if (IsTargetingHP)
            {
                target.SetStatUI(ActorStatsUI.EStatBarTarget.Top, previousValue, currentValue);
            }
            else if (IsTargetingMorale)
            {
                target.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousValue, currentValue);
            }

            field.World.HideImpactVFX();
        });

        // Only the morale target and the weapon-ability flag decide whether this message is
        // queued.
        if (IsTargetingMorale && !abilityData.IsWeaponAbility)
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

    public override void CallLogicImplementation(Actor source, Actor target, AbilityEffectData abilityData)
    {
        // Outside battle, damage ignores defense, attack, status and critical hits. With a base
        // factor of 20 and a variation of 50, it is 20 plus a random 0 to 10.
        int damageCalculated = GetBaseFactor() + GetVariableFactorIncidence(false);

        target.PersistentStats.AddToStat(m_targetStatId, -damageCalculated);
    }

    #endregion
}
