/*
 * Adds or removes a percentage buff on one stat, set per asset. In battle, the change is made on
 * each target as soon as the call runs, and only the visuals are queued: a "Buff" animation per
 * target and the impact sound as one group, then a 0.8 second interval, then one description
 * message per target. Outside battle, the same change goes to the target's persistent stats and
 * nothing is queued.
 */
using UnityEngine;
using DesignPattern.EventManager;
using System.Collections.Generic;
using System;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Logics/Logic Cause Stat Buff")]
public class LogicCauseStatBuff : AbilityLogic
{
    #region FIELDS

    [SerializeField]
    private string m_statIDTarget;

    [SerializeField]
    private bool m_isBuffRemoval;

    [SerializeField]
    private int m_turnsDuration;

    /// <summary>
    /// Signed percentage passed to AddBuff. Its sign picks the negative or the positive
    /// description, and zero shows neither.
    /// </summary>
    [Range(-500, 500)]
    [SerializeField]
    int m_percentageOverStat;

    /// <summary>
    /// Read only by AddBuff, so removal calls ignore it, as they ignore the duration and the
    /// percentage.
    /// </summary>
    [Header("Only works if its now buff removal")]
    [SerializeField]
    private bool m_isPermanent = false;

    #endregion



    #region CALLS

    public override void CallLogicImplementation(BattleActor source, List<BattleActor> targets, BattleField field, AbilityEffectData abilityData)
    {
        List<BattleAnimationProcess> animationProcess = new List<BattleAnimationProcess>();

        foreach (BattleActor target in targets)
        {
            // The buff is set before any animation is queued, so the stats already hold the new
            // value while the animations play.
            SetBuff(target);

            BattleAnimationProcess buffAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Buff");

            animationProcess.Add(buffAnimation);
        }

        BattleAnimationProcess impactAudio = BattleAnimationProcess.Create(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
        });

        animationProcess.Add(impactAudio);

        // All targets' animations and the sound go in as a single group, not as one step per
        // target.
        field.BattleAnimations.AppendAnimations(animationProcess, EBattleAnimationMode.MaxTime);

        field.BattleAnimations.AppendInterval(0.8f);

        // Descriptions are queued after the interval, in target order, as one skippable message
        // per target.
        foreach (BattleActor target in targets)
            AppendBuffDescription(target, field);

    }


    public override void CallLogicImplementation(BattleActor source, BattleActor target, BattleField field, AbilityEffectData abilityData)
    {
        SetBuff(target);

        BattleAnimationProcess buffAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Buff");

        BattleAnimationProcess impactAudio = BattleAnimationProcess.Create(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
        });

        // Same sequence as the multi-target overload for one target: buff first, then the
        // animation and the sound together, the interval and the description.
        field.BattleAnimations.AppendAnimations(new List<BattleAnimationProcess>() { buffAnimation, impactAudio }, EBattleAnimationMode.MaxTime);

        field.BattleAnimations.AppendInterval(0.8f);

        AppendBuffDescription(target, field);
    }

    void AppendBuffDescription(BattleActor target, BattleField field)
    {
        // Removal takes priority over the percentage. With no removal and a percentage of zero,
        // neither branch runs, but the flow is still queued with its hide callback.
        field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() => {

            if (m_isBuffRemoval)
            {
                field.UI.DescriptionUI.SetVisible(true);
                field.UI.DescriptionUI.ShowActorBuffRemovalDescription(target.Data.Name, m_statIDTarget);
            }
            else if (!m_isBuffRemoval && m_percentageOverStat < 0)
            {
                field.UI.DescriptionUI.SetVisible(true);
                field.UI.DescriptionUI.ShowActorNegativeBuffDescription(target.Data.Name, m_statIDTarget);
            }
            else if (!m_isBuffRemoval && m_percentageOverStat > 0)
            {
                field.UI.DescriptionUI.SetVisible(true);
                field.UI.DescriptionUI.ShowActorPositiveBuffDescription(target.Data.Name, m_statIDTarget);
            }

        }, () =>
        {
            field.UI.DescriptionUI.SetVisible(false);
        }, BattleDescriptionUI.MESSAGE_DURATION, 0.8f);
    }

    public override void CallLogicImplementation(Actor source, Actor target, AbilityEffectData abilityData)
    {
        SetBuff(target);
    }

    public override void CallLogicImplementation(Actor source, List<Actor> targets, AbilityEffectData abilityData)
    {
        foreach (Actor target in targets)
            SetBuff(target);
    }

    /// <summary>
    /// Out-of-battle path: it writes to PersistentStats rather than to the battle Stats used by the
    /// overload below.
    /// </summary>
    void SetBuff(Actor target)
    {
        if (m_isBuffRemoval)
            target.PersistentStats.RemoveStatBuff(m_statIDTarget);
        else
            target.PersistentStats.AddBuff(m_statIDTarget, m_percentageOverStat, m_turnsDuration, m_isPermanent);
    }

    void SetBuff(BattleActor target)
    {
        if (m_isBuffRemoval)
            target.Stats.RemoveStatBuff(m_statIDTarget);
        else
            target.Stats.AddBuff(m_statIDTarget, m_percentageOverStat, m_turnsDuration, m_isPermanent);
    }

    #endregion
}
