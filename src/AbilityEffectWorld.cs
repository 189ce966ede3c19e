/*
 * Applies an ability outside battle, with no animations, evasion or cast roll. Each CastAbility
 * reports the targets' HP and morale to an optional hook before the cast. It then deducts the
 * morale cost from the source, runs every logic in list order, and reports the targets' HP and
 * morale again to an optional hook. Comparing the two reports gives the change the logics made.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public static class AbilityEffectWorld
{
    public static bool CheckCastRequirement(Actor source, AbilityEffectData ability)
    {
        int morale = source.PersistentStats.CurrentMorale;
        return morale >= ability.MoraleRequirement;
    }

    /// <summary>
    /// Unlike the battle version, this never picks a random logic; every logic runs in order.
    /// </summary>
    private static void Cast<T,U>(T source, U target, AbilityEffectData abilityData, Action<AbilityLogic> caller)
    {
        foreach (AbilityLogic logic in abilityData.Logics)
        {
            caller(logic);
        }
    }

    /// <summary>
    /// Both snapshots are read from the target, not the source, so the source's morale cost does
    /// not appear in them.
    /// </summary>
    public static void CastAbility(Actor source, Actor target, AbilityEffectData abilityData, CastActionHookDelegate onPreCast = null,
        CastActionHookDelegate onPostCast = null)
    {
        if (onPreCast != null)
        {
            int hp = target.PersistentStats.CurrentHP;
            int morale = target.PersistentStats.CurrentMorale;
            onPreCast(hp, morale);
        }


        // A cost of zero or less deducts nothing.
        if (abilityData.MoraleRequirement > 0)
        {
            source.PersistentStats.AddToStat("morale", -abilityData.MoraleRequirement, false);
        }

        Cast(source, target, abilityData, (logic) =>
        {
            logic.CallLogicImplementation(source, target, abilityData);
        });

        if (onPostCast != null)
        {
            int hp = target.PersistentStats.CurrentHP;
            int morale = target.PersistentStats.CurrentMorale;
            onPostCast(hp, morale);
        }
    }

    /// <summary>
    /// Each snapshot maps a target ID to an array of HP then morale. Because Dictionary.Add throws
    /// on a repeated key, two targets sharing an ID make the hook step throw.
    /// </summary>
    public static void CastAbility(Actor source, List<Actor> targets, AbilityEffectData abilityData, CastActionHookDelegateMulti onPreCast = null,
    CastActionHookDelegateMulti onPostCast = null)
    {
        if (onPreCast != null)
        {
            Dictionary<string, int[]> vitalInfoCollection = new Dictionary<string, int[]>();
            foreach (var target in targets)
            {
                // Index 0 is current HP and index 1 is current morale, the same layout in both
                // snapshots.
                var vitalInformation = new int[2] { target.PersistentStats.CurrentHP, target.PersistentStats.CurrentMorale };
                vitalInfoCollection.Add(target.ID, vitalInformation);
            }

            onPreCast(vitalInfoCollection);
        }

        if (abilityData.MoraleRequirement > 0)
        {
            source.PersistentStats.AddToStat("morale", -abilityData.MoraleRequirement, false);
        }

        Cast(source, targets, abilityData, (logic) =>
        {
            logic.CallLogicImplementation(source, targets, abilityData);
        });

        if (onPostCast != null)
        {
            Dictionary<string, int[]> vitalInfoCollection = new Dictionary<string, int[]>();
            foreach (var target in targets)
            {
                var vitalInformation = new int[2] { target.PersistentStats.CurrentHP, target.PersistentStats.CurrentMorale };
                vitalInfoCollection.Add(target.ID, vitalInformation);
            }

            onPostCast(vitalInfoCollection);
        }
    }
}
