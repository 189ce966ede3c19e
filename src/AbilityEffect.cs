/*
 * Queues battle presentation on field.BattleAnimations and runs an ability's logics against a list
 * of actors, a single actor, or one part of an enemy. Each public Cast deducts morale first, then
 * rolls cast success; on a failed roll it queues a "Failed" text with a sound and stops. On
 * success it queues a description message for non-weapon abilities, rolls evasion, and queues the
 * attack animation, ability animation and launch sound. It then calls the logics directly, so
 * anything they append lands after those visuals. Last it checks IsDead and queues death
 * animations and messages, so deaths reflect the stat changes the logics just made.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public static class AbilityEffect
{

   /// <summary>
   /// Index 0 holds targets that were hit and index 1 those that evaded, both in input order. Each
   /// target gets one independent roll here and is never rolled again during the cast. An empty
   /// input gives two empty lists.
   /// </summary>
   private static List<BattleActor>[] FilterByTargetEvaded(List<BattleActor> targets, AbilityEffectData ability)
    {
        List<BattleActor> targetsReceiveAction = new List<BattleActor>();
        List<BattleActor> targetsEvadedAction = new List<BattleActor>();
        foreach (BattleActor actor in targets)
        {
            if (CheckTargetReceiveAction(actor, ability))
            {
                targetsReceiveAction.Add(actor);
            }
            else
            {
                targetsEvadedAction.Add(actor);
            }
        }

        return new List<BattleActor>[2] { targetsReceiveAction, targetsEvadedAction };
    }

    /// <summary>
    /// A target is hit when the ability is unavoidable or its evasion roll fails. Because of the
    /// short-circuit, unavoidable abilities skip the evasion roll entirely.
    /// </summary>
    private static bool CheckTargetReceiveAction(BattleActor target, AbilityEffectData ability)
    {
        return ability.IsUnavoidable || !target.Stats.EvasionPercentage.SuccessCheck();
    }

    /// <summary>
    /// Same rule as the actor overload, but it reads the part's own EvasionPercentage instead of
    /// the actor's stats, so parts of one enemy can evade differently.
    /// </summary>
    private static bool CheckTargetReceiveAction(BattleActorPart target, AbilityEffectData ability)
    {
        return ability.IsUnavoidable || !target.EvasionPercentage.SuccessCheck();
    }

    /// <summary>
    /// Queues a skippable step whose first callback shows the panel with the attacker's name and
    /// whose second hides it after MESSAGE_DURATION.
    /// </summary>
    private static void AppendAttackDescriptionMessage(BattleActor source, BattleField field)
    {
        field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() =>
        {
            field.UI.DescriptionUI.SetVisible(true);
            field.UI.DescriptionUI.ShowActorAttacksDescription(source.Data.Name);
        }, () =>
        {
            field.UI.DescriptionUI.SetVisible(false);
        }, BattleDescriptionUI.MESSAGE_DURATION, 0);
    }

    /// <summary>
    /// When an item triggered the ability, the item's name replaces the ability's. Both names are
    /// read inside the callback, so the text is resolved when the step plays, not when it is
    /// queued.
    /// </summary>
    private static void AppendUseSkillDescriptionMessage(BattleActor source, AbilityEffectData ability, 
        BattleField field, ItemData itemSource = default)
    {
        field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() =>
        {
            field.UI.DescriptionUI.SetVisible(true);
            string abilityOrItemName = ability.Name;
            if (itemSource != null)
            {
                abilityOrItemName = itemSource.Name;
            }
            field.UI.DescriptionUI.ShowActorUseSkillDescription(source.Data.Name, abilityOrItemName);
        }, 
        () =>
        {
            field.UI.DescriptionUI.SetVisible(false);
        }, BattleDescriptionUI.MESSAGE_DURATION, 0);
    }

    /// <summary>
    /// Same show-then-hide pattern as the other messages, naming the actor that died.
    /// </summary>
    private static void AppendActorDiedMessage(BattleActor source, BattleField field)
    {
        field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() =>
        {
            field.UI.DescriptionUI.SetVisible(true);
            field.UI.DescriptionUI.ShowActorDiedDescription(source.Data.Name);
        }, () =>
        {
            field.UI.DescriptionUI.SetVisible(false);
        }, BattleDescriptionUI.MESSAGE_DURATION, 0);
    }

    /// <summary>
    /// Blind lowers the success chance by 50 points, and unavoidable abilities ignore that penalty.
    /// For example, chance 80 while blind rolls against 30, and an unavoidable one still rolls
    /// against 80. Chance 40 while blind rolls against -10. On failure the Failed text and sound
    /// are queued together between a 0.2 and a 0.5 interval, and false makes every Cast overload
    /// return early.
    /// </summary>
    private static bool CheckAbilityCastSuccess(BattleActor source, AbilityEffectData abilityData, BattleField field)
    {
        int blindPenalty = source.StatusEffects.HasStatus(ECharacterStatusType.Blind) ? 50 : 0;
        if (abilityData.IsUnavoidable)
        {
            blindPenalty = 0;
        }
        if (!(abilityData.CastSuccessChance - blindPenalty).SuccessCheck())
        {
            field.BattleAnimations.AppendInterval(0.2f, false, 0f);
            var failedCastAnimation =
            BattleAnimationProcess.Create(EBattleAnimationTarget.Text, source, "FailedCast");
            failedCastAnimation.SetAnimationText("Failed");
            var failedCastSFX = BattleAnimationProcess.Create
            (
                () =>
                {
                    MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Failed_Shot");
                }
            );

            field.BattleAnimations.AppendAnimations(new List<BattleAnimationProcess>()
                    { failedCastAnimation,
                failedCastSFX
            }, EBattleAnimationMode.MaxTime);

            field.BattleAnimations.AppendInterval(0.5f, true, 0f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only allies pay, and only when the cost is above zero. Every Cast overload calls this before
    /// the success roll, so morale is spent even when the cast then fails.
    /// </summary>
    private static void DiscountMoraleCost(BattleField field, BattleActor source,
        AbilityEffectData abilityData)
    {
        if (source is BattleActorAlly)
        {
            int moraleCost = abilityData.MoraleRequirement;
            if (moraleCost > 0)
            {
                // The value before the change and the value after it are captured now, so when the
                // queued step plays, the bar animates between these two numbers rather than the
                // value current at that time.
                var previousMoraleValue = source.Stats.GetStatValue("morale", false);
                source.Stats.AddToStat("morale", -moraleCost, false);
                var newMoraleValue = source.Stats.GetStatValue("morale", false);
                var moraleCostProcess = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, source, "MoraleDown");
                moraleCostProcess.SetAnimationText((-moraleCost).ToString());
                var statUpdateProcess = BattleAnimationProcess.Create(() =>
                {
                    source.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousMoraleValue, newMoraleValue);
                });

                field.BattleAnimations.AppendAnimations(new List<BattleAnimationProcess>()
                {
                    moraleCostProcess,
                    statUpdateProcess,
                }, EBattleAnimationMode.MaxTime);
            }
        }
    }

    /// <summary>
    /// With CastRandomLogic set and at least one logic, exactly one logic runs. Random.Range with
    /// int bounds excludes the maximum, so 3 logics give index 0, 1 or 2. Otherwise every logic
    /// runs in list order. afterInvoke runs in both cases, even when the list is empty.
    /// </summary>
    private static void Cast<T,U>(T source, U target, BattleField field,  AbilityEffectData abilityData, Action<AbilityLogic> caller, Action afterInvoke)
    {
        if (abilityData.CastRandomLogic && abilityData.Logics != null && abilityData.Logics.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, abilityData.Logics.Count);
            caller(abilityData.Logics[randomIndex]);
        }
        else
        {
            foreach (AbilityLogic logic in abilityData.Logics)
            {
                caller(logic);
            }
        }
        afterInvoke.SafeInvoke();
    }

    /// <summary>
    /// Equal values pass: morale 10 meets a requirement of 10.
    /// </summary>
    public static bool CheckCastRequirement(BattleActor source, AbilityEffectData abilityData)
    {
        return source.Stats.CurrentMorale >= abilityData.MoraleRequirement;
    }

    /// <summary>
    /// List-target cast. Evasion is rolled per target, and only the targets that were hit reach the
    /// logics.
    /// </summary>
    public static void Cast(BattleActor source, List<BattleActor> targets, BattleField field, AbilityEffectData abilityData, ItemData itemSource = default)
    {
        DiscountMoraleCost(field, source, abilityData);

        if (!CheckAbilityCastSuccess(source, abilityData, field))
        {
            return;
        }

        // Weapon abilities get a 0.8 interval in place of the skill description message.
        if (abilityData.IsWeaponAbility)
        {
            field.BattleAnimations.AppendInterval(0.8f, true, 0.4f);
        }
        else
        {
            AppendUseSkillDescriptionMessage(source, abilityData, field, itemSource);
        }
        
        var targetsProcessed = FilterByTargetEvaded(targets, abilityData);

        var allTargetsCombinedAnimations = new List<BattleAnimationProcess>();

        // The attack animation is the first entry of the shared list, so it plays alongside the
        // evasion texts and, if anyone is hit, alongside the ability animation too.
        if (!abilityData.IgnoreAttackAnimation)
        {
            var sourceAttackAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, source, "Attack");
            allTargetsCombinedAnimations.Add(sourceAttackAnimation);
        }

        // Each evader gets its own Evaded text, but the failed sound is added once for the whole
        // group.
        if (targetsProcessed[1].Count > 0)
        {

            foreach (var evaded in targetsProcessed[1])
            {
                var evadedAttackTargetAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Text, evaded, "Evasion");

                evadedAttackTargetAnimation.SetAnimationText("Evaded");
                allTargetsCombinedAnimations.Add(evadedAttackTargetAnimation);
            }

            var onEvadedSoundEffect = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Failed_Shot");
            }
            );

            allTargetsCombinedAnimations.Add(onEvadedSoundEffect);

            // If nobody was hit, the list is queued here and the cast ends with no ability
            // animation or logic. Otherwise the same list is queued later with the hit visuals, so
            // the evasion texts play together with them.
            if (targetsProcessed[0].Count < 1)
            {
                field.BattleAnimations.AppendAnimations(allTargetsCombinedAnimations, EBattleAnimationMode.MaxTime);
            }
        }

        // With an empty target list neither branch runs, so nothing is queued, not even the attack
        // animation.
        if (targetsProcessed[0].Count > 0)
        {

            if (!abilityData.IgnoreAbilityAnimation)
            {
                var sourceAbilityAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Ability, source, abilityData.AnimationID);
                allTargetsCombinedAnimations.Add(sourceAbilityAnimation);
            }

            var onAttackSoundEffect = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.LaunchAudioEffect);
            }
            );

            allTargetsCombinedAnimations.Add(onAttackSoundEffect);
            field.BattleAnimations.AppendAnimations(allTargetsCombinedAnimations, EBattleAnimationMode.MaxTime);
            field.BattleAnimations.AppendInterval(0.15f, false, 0f);

            // The logics receive only the hit targets, not the full list.
            Cast(source, targetsProcessed[0], field, abilityData, (logic) =>
            {
                logic.CallLogicImplementation(source, targetsProcessed[0], field, abilityData);
            }, () => 
            {
                // Runs after the logics, so IsDead reflects their results. It checks every target
                // passed in, not only those that were hit.
                var deathCombinedAnimations = new List<BattleAnimationProcess>();
                string deadSFXTarget = string.Empty;
                foreach (var target in targets)
                {
                    if (target.IsDead)
                    {
                        var deathAnimationProcess = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Dead");
                        // Only one death sound plays for the group: the first non-empty DeathSFX
                        // among the dead targets, in list order.
                        if (string.IsNullOrEmpty(deadSFXTarget))
                        {
                            deadSFXTarget = target.Data.DeathSFX;
                        }
                        // The actor's death is performed when its own Dead animation finishes, not
                        // when it is queued.
                        deathAnimationProcess.SetOnFinishCallback(() =>
                        {
                            target.PerformActorDeath();
                        });
                        deathCombinedAnimations.Add(deathAnimationProcess);
                    }
                }

                if (!string.IsNullOrEmpty(deadSFXTarget))
                {
                    var deadSFXProcess = BattleAnimationProcess.Create(() =>
                    {
                        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(deadSFXTarget);
                    }
                    );
                    deathCombinedAnimations.Add(deadSFXProcess);
                }
                field.BattleAnimations.AppendAnimations(deathCombinedAnimations, EBattleAnimationMode.MaxTime);
                // Death messages are queued after all death animations, one per dead target in
                // list order.
                foreach (var target in targets)
                {
                    if (target.IsDead)
                    {
                        AppendActorDiedMessage(target, field);
                    }
                }
            });
        }
    }


    /// <summary>
    /// Single-target cast. Unlike the list overload, weapon abilities get no 0.8 interval here.
    /// </summary>
    public static void Cast(BattleActor source, BattleActor target, BattleField field, 
        AbilityEffectData abilityData, ItemData itemSource = default)
    {
        DiscountMoraleCost(field, source, abilityData);
        if (!CheckAbilityCastSuccess(source, abilityData, field))
        {
            return;
        }

        if (!abilityData.IsWeaponAbility)
        {
            AppendUseSkillDescriptionMessage(source, abilityData, field, itemSource);
        }

        var allTargetsCombinedAnimations = new List<BattleAnimationProcess>();

        if (!abilityData.IgnoreAttackAnimation)
        {
            var sourceAttackAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, source, "Attack");
            allTargetsCombinedAnimations.Add(sourceAttackAnimation);
        }

        // One evasion roll decides between the whole hit branch and the evade branch.
        if (CheckTargetReceiveAction(target, abilityData))
        {
            if (!abilityData.IgnoreAbilityAnimation)
            {
                var sourceAbilityAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Ability, source, abilityData.AnimationID);
                allTargetsCombinedAnimations.Add(sourceAbilityAnimation);
            }

            var onAttackSoundEffect = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.LaunchAudioEffect);
            }
            );

            allTargetsCombinedAnimations.Add(onAttackSoundEffect);
            field.BattleAnimations.AppendAnimations(allTargetsCombinedAnimations, EBattleAnimationMode.MaxTime);
            field.BattleAnimations.AppendInterval(0.15f, false, 0f);

            Cast(source, target, field, abilityData, (logic) =>
            {
                logic.CallLogicImplementation(source, target, field, abilityData);
            }, () =>
            {
                // The death sound is attached to the start of the Dead animation and the death
                // itself to its finish. The death message follows in the queue.
                if (target.IsDead)
                {
                    var deadAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Dead");
                    deadAnimation.SetOnStartCallback(() =>
                    {
                        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(target.Data.DeathSFX);
                    });
                    deadAnimation.SetOnFinishCallback(() =>
                    {
                        target.PerformActorDeath();
                    });

                    field.BattleAnimations.AppendAnimationDefaultProps(deadAnimation);
                    AppendActorDiedMessage(target, field);
                }
            });
        }
        else
        {
            // The failed sound is queued together with the attack animation. The Evaded text is
            // queued as a separate later step, so it follows them instead of playing alongside
            // them.
            var onEvadedSoundEffect = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Failed_Shot");
            }
            );

            allTargetsCombinedAnimations.Add(onEvadedSoundEffect);
            field.BattleAnimations.AppendAnimations(allTargetsCombinedAnimations, EBattleAnimationMode.MaxTime);

            var evadedAttackTargetAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, "Evasion");

            evadedAttackTargetAnimation.SetAnimationText("Evaded");

            field.BattleAnimations.AppendAnimationDefaultProps(evadedAttackTargetAnimation);
        }
    }

    /// <summary>
    /// Part-target cast. Evasion uses the chosen part's own value, and the logics receive partID,
    /// but the death check looks at the whole enemy.
    /// </summary>
    public static void Cast(BattleActor source, BattleActorEnemy target, EActorPartIdentifier partID, 
        BattleField field, AbilityEffectData abilityData, ItemData itemSource = default)
    {
        DiscountMoraleCost(field, source, abilityData);

        if (!CheckAbilityCastSuccess(source, abilityData, field))
        {
            return;
        }

        if (!abilityData.IsWeaponAbility)
        {
            AppendUseSkillDescriptionMessage(source, abilityData, field, itemSource);
        }

        var allTargetsCombinedAnimations = new List<BattleAnimationProcess>();

        if (!abilityData.IgnoreAttackAnimation)
        {
            var sourceAttackAnimation =
            BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, source, "Attack");
            allTargetsCombinedAnimations.Add(sourceAttackAnimation);
        }

        // The part is looked up only for the evasion roll; the logics get partID and resolve the
        // part themselves.
        var targetPart = target.GetPart(partID);

        if (CheckTargetReceiveAction(targetPart, abilityData))
        {
            if (!abilityData.IgnoreAbilityAnimation)
            {
                var sourceAbilityAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Ability, source, abilityData.AnimationID);
                allTargetsCombinedAnimations.Add(sourceAbilityAnimation);
            }

            var onAttackSoundEffect = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.LaunchAudioEffect);
            }
            );

            allTargetsCombinedAnimations.Add(onAttackSoundEffect);
            field.BattleAnimations.AppendAnimations(allTargetsCombinedAnimations, EBattleAnimationMode.MaxTime);
            field.BattleAnimations.AppendInterval(0.15f, false, 0f);

            Cast(source, target, field, abilityData, (logic) =>
            {
                logic.CallLogicImplementation(source, target, partID, field, abilityData);
            }, () =>
            {
                if (target.IsDead)
                {
                    var deadAnimation = BattleAnimationProcess.Create(EBattleAnimationTarget.Actor, target, "Dead");
                    deadAnimation.SetOnStartCallback(() =>
                    {
                        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(target.Data.DeathSFX);
                    });
                    deadAnimation.SetOnFinishCallback(() =>
                    {
                        target.PerformActorDeath();
                    });

                    field.BattleAnimations.AppendAnimationDefaultProps(deadAnimation);
                    AppendActorDiedMessage(target, field);
                }
            });
        }
        else
        {
            var onEvadedSoundEffect = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Failed_Shot");
            }
            );

            allTargetsCombinedAnimations.Add(onEvadedSoundEffect);
            field.BattleAnimations.AppendAnimations(allTargetsCombinedAnimations, EBattleAnimationMode.MaxTime);

            var evadedAttackTargetAnimation =
                BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, "Evasion");

            evadedAttackTargetAnimation.SetAnimationText("Evaded");

            field.BattleAnimations.AppendAnimationDefaultProps(evadedAttackTargetAnimation);
        }
    }
}
