/*
 * Adds or removes one status type, set per asset. In battle, each target is sorted as a removal
 * (it has the status), a gain (it lacks the status) or an "Evasion" animation with no change. The
 * animations and the impact sound are queued as one group. Only if some target qualified does a
 * 1.8 second interval follow; then each qualifying target that is not dead gets a queued
 * description, and its status is changed right away. Outside battle, only removal changes
 * anything.
 */
using UnityEngine;
using DesignPattern.EventManager;
using System.Collections.Generic;
using System;

[Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Logics/Logic Cause Status Effect")]
public class LogicCauseStatusEffect : AbilityLogic
{
    #region FIELDS

    [SerializeField]
    private ECharacterStatusType m_statusTarget;

    [SerializeField]
    private bool m_isStatusRemoval;

    /// <summary>
    /// Turn count used when adding. When m_isPermanent is set, StatusEffects.kStatusInfiniteValue
    /// is passed instead.
    /// </summary>
    [SerializeField]
    private int m_turnsDuration;

    [Header("Only works if its not status removal")]
    [SerializeField]
    private bool m_isPermanent;
    #endregion



    #region CALLS

    public override void CallLogicImplementation(BattleActor source, List<BattleActor> targets, BattleField field, AbilityEffectData abilityData)
    {
        List<BattleAnimationProcess> animationProcess = new List<BattleAnimationProcess>();

        // Set when at least one target will change. If none will, no interval or description is
        // queued and the call ends after the animations.
        bool applyCheck = false;

        foreach (BattleActor target in targets)
        {
            // A target that already has the status being added, or lacks the status being removed,
            // falls through to the Evasion branch.
            if (m_isStatusRemoval && target.StatusEffects.HasStatus(m_statusTarget))
            {
                BattleAnimationProcess statusAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "StatusRemoved");
                animationProcess.Add(statusAnimation);
                applyCheck = true;
            }
            else if (!m_isStatusRemoval && !target.StatusEffects.HasStatus(m_statusTarget))
            {
                BattleAnimationProcess statusAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "StatusCaused");
                animationProcess.Add(statusAnimation);
                applyCheck = true;
            }
            else
            {
                BattleAnimationProcess statusAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Evasion");
                animationProcess.Add(statusAnimation);
            }
        }

        BattleAnimationProcess impactAudio = BattleAnimationProcess.Create(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
        });

        animationProcess.Add(impactAudio);


        field.BattleAnimations.AppendAnimations(animationProcess, EBattleAnimationMode.MaxTime);

        if (applyCheck)
        {
            field.BattleAnimations.AppendInterval(1.8f);

            // The conditions are checked again because the first loop changed no status. IsDead is
            // read only here, so a dead target still gets its animation but neither a description
            // nor the status change.
            foreach (BattleActor target in targets)
            {
                if (!target.IsDead && m_isStatusRemoval && target.StatusEffects.HasStatus(m_statusTarget))
                {
                    // The description is only queued, but SetStatusEffect runs at once, so the
                    // status has already changed while the queued animations and the message wait
                    // to play.
                    AppendStatusRemovalDescription(target, field);
                    SetStatusEffect(target);
                }
                else if (!target.IsDead && !m_isStatusRemoval && !target.StatusEffects.HasStatus(m_statusTarget))
                {
                    AppendStatusGainDescription(target, field);
                    SetStatusEffect(target);
                }
            }
        }
    }


    public override void CallLogicImplementation(BattleActor source, BattleActor target, BattleField field, AbilityEffectData abilityData)
    {
        // Both flags are read before any change. At most one can be true, since they need opposite
        // values of m_isStatusRemoval.
        bool statusRemovalApply = m_isStatusRemoval && target.StatusEffects.HasStatus(m_statusTarget);

        bool statusGainApply = !m_isStatusRemoval && !target.StatusEffects.HasStatus(m_statusTarget);

        BattleAnimationProcess impactAudio = BattleAnimationProcess.Create(() =>
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
        });

        if (statusRemovalApply)
        {
            BattleAnimationProcess statusAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "StatusRemoved");

            field.BattleAnimations.AppendAnimations(new List<BattleAnimationProcess>() { statusAnimation, impactAudio }, EBattleAnimationMode.MaxTime);

            field.BattleAnimations.AppendInterval(1.8f);

            AppendStatusRemovalDescription(target, field);
            SetStatusEffect(target);
        }
        else if (statusGainApply)
        {
            BattleAnimationProcess statusAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "StatusCaused");

            field.BattleAnimations.AppendAnimations(new List<BattleAnimationProcess>() { statusAnimation, impactAudio }, EBattleAnimationMode.MaxTime);

            field.BattleAnimations.AppendInterval(1.8f);

            AppendStatusGainDescription(target, field);
            SetStatusEffect(target);
        }
        else
        {
            // A target that cannot change gets only the Evasion animation, with no impact sound,
            // interval or description.
            BattleAnimationProcess statusAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Evasion");
            field.BattleAnimations.AppendAnimationDefaultProps(statusAnimation);
        }
    }

    /// <summary>
    /// The second callback hides the panel and refreshes the status icons for allies only. Enemies
    /// get no icon refresh.
    /// </summary>
    void AppendStatusRemovalDescription(BattleActor target, BattleField field)
    {
        field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() => {
            field.UI.DescriptionUI.SetVisible(true);
            field.UI.DescriptionUI.ShowActorRemoveStatusEffectDescription(target.Data.Name, m_statusTarget.ToString());
        },
        () =>
        {
            field.UI.DescriptionUI.SetVisible(false);
            if (target is BattleActorAlly)
                field.UI.ManageActorStatusIcons(target as BattleActorAlly);
        },BattleDescriptionUI.MESSAGE_DURATION, 0.5f);
    }

    void AppendStatusGainDescription(BattleActor target, BattleField field)
    {
        field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() => {
            field.UI.DescriptionUI.SetVisible(true);
            field.UI.DescriptionUI.ShowActorGainStatusEffectDescription(target.Data.Name, m_statusTarget.ToString());
        },
        () => {
            field.UI.DescriptionUI.SetVisible(false);
            if (target is BattleActorAlly)
                field.UI.ManageActorStatusIcons(target as BattleActorAlly);
        },BattleDescriptionUI.MESSAGE_DURATION, 0.5f);
    }

    /// <summary>
    /// Outside battle, only removal is handled. When m_isStatusRemoval is false, the target is left
    /// as it is, and the source and the ability data are never read.
    /// </summary>
    public override void CallLogicImplementation(Actor source, Actor target, AbilityEffectData abilityData)
    {
        if (m_isStatusRemoval)
            target.StatusEffects.RemoveStatus(m_statusTarget);
    }

    /// <summary>
    /// Each target goes through the single-target overload, so the same removal-only rule applies.
    /// </summary>
    public override void CallLogicImplementation(Actor source, List<Actor> targets, AbilityEffectData abilityData)
    {
        foreach (Actor target in targets)
            CallLogicImplementation(source, target, abilityData);
    }

    /// <summary>
    /// Battle callers check HasStatus first, so removal runs only on a target that has the status,
    /// and adding only on one that lacks it.
    /// </summary>
    void SetStatusEffect(BattleActor target)
    {
        if (m_isStatusRemoval)
            target.StatusEffects.RemoveStatus(m_statusTarget);
        else
            target.StatusEffects.AddStatus(m_statusTarget, m_isPermanent ? StatusEffects.kStatusInfiniteValue : m_turnsDuration);
    }

    #endregion
}
