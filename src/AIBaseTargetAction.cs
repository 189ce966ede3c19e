/*
 * Shared target picking for enemy AI actions that hit one actor. GetTarget first looks for a
 * Marked actor in the chosen side's living list. If there is none, it dispatches on the serialized
 * target type to a helper. Every helper except GetSpecificActor reads the same list from
 * GetTargetList, so the m_targetBattleActorEnemies flag decides which side they search. Subclasses
 * call GetTarget only for single-target abilities.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AIBaseTargetAction : AIAction
{
    [SerializeField]
    [Header("BattleActorEnemies are literally the enemy actors")]
    private bool m_targetBattleActorEnemies;

    [Header("Target Type will work only with single target weapons")]
    [SerializeField]
    protected EAITargetType m_targetType;
    [SerializeField]
    [Header("Only Works with Specific Target Type")]
    protected string m_targetID;
    protected BattleActor GetTarget(BattleField field)
    {
        // A Marked status overrides the configured target type: the first Marked actor in list
        // order wins, even when several are Marked.
        List<BattleActor> targetList = GetTargetList(field);

        foreach (BattleActor actor in targetList)
        {
            if (actor.StatusEffects.HasStatus(ECharacterStatusType.Marked))
            {
                return actor;
            }
        }

        // Any type not handled below, or SpecificTarget with a null or empty ID, falls through to
        // a random pick.
        if (m_targetType == EAITargetType.HighestHP)
        {
            return GetActorByHP(false, field);
        }
        else if (m_targetType == EAITargetType.LowestHP)
        {
            return GetActorByHP(true, field);
        }
        else if (m_targetType == EAITargetType.HighestMorale)
        {
            return GetActorByMorale(false, field);
        }
        else if (m_targetType == EAITargetType.LowestMorale)
        {
            return GetActorByMorale(true, field);
        }
        else if (m_targetType == EAITargetType.Random)
        {
            return GetRandomActor(field);
        }
        else if (m_targetType == EAITargetType.SpecificTarget && !string.IsNullOrEmpty(m_targetID))
        {
            return GetSpecificActor(m_targetID, field);
        }
        else
        {
            return GetRandomActor(field);
        }
    }

    /// <summary>
    /// True selects the living enemy actors and false the living allies; the flag is read on every
    /// call, so each helper sees the current field state.
    /// </summary>
    private List<BattleActor> GetTargetList (BattleField field)
    {
        return m_targetBattleActorEnemies ? field.BattleEnemiesAlive : field.BattleAlliesAlive;
    }

    /// <summary>
    /// Linear scan that keeps the current best. The comparisons are strict, so on a tie the actor
    /// earliest in the list stays. For example, HP of 30, 10 and 10 with lowest = true returns the
    /// second actor. An empty list returns null.
    /// </summary>
    protected BattleActor GetActorByHP (bool lowest, BattleField field)
    {
        BattleActor target = null;
        List<BattleActor> targetList = GetTargetList(field);
        foreach (BattleActor actor in targetList)
        {
            if (target == null)
            {
                target = actor;
            }
            else
            {
                if (lowest)
                {
                    if (target.Stats.CurrentHP>actor.Stats.CurrentHP)
                    {
                        target = actor;
                    }
                }
                else
                {
                    if (target.Stats.CurrentHP< actor.Stats.CurrentHP)
                    {

                        target = actor;
                    }
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Same scan as GetActorByHP but on CurrentMorale, with the same tie rule and the same null
    /// result for an empty list.
    /// </summary>
    protected BattleActor GetActorByMorale(bool lowest, BattleField field)
    {
        BattleActor target = null;
        List<BattleActor> targetList = GetTargetList(field);
        foreach (BattleActor actor in targetList)
        {
            if (target == null)
            {
                target = actor;
            }
            else
            {
                if (lowest)
                {
                    if (target.Stats.CurrentMorale > actor.Stats.CurrentMorale)
                    {
                        target = actor;
                    }
                }
                else
                {
                    if (target.Stats.CurrentMorale < actor.Stats.CurrentMorale)
                    {

                        target = actor;
                    }
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count -
    /// 1; the list must hold at least one actor.
    /// </summary>
    protected BattleActor GetRandomActor (BattleField field)
    {
        List<BattleActor> targetList = GetTargetList(field);
        int randomIndex = Random.Range(0, targetList.Count);
        return targetList[randomIndex];
    }

    /// <summary>
    /// Searches the whole actor list by ID, not the side picked by m_targetBattleActorEnemies, so a
    /// matching ID is found on either side.
    /// </summary>
    protected BattleActor GetSpecificActor(string actorID , BattleField field)
    {
        BattleActor target = field.BattleActorsList.Find(x => x.ID.Equals(actorID));
        if (target==null)
        {
            // With no ID match it falls back to the first ally that is not dead, and returns null
            // if there is no such ally.
            target = field.BattleAlliesAlive.Find(x => !x.IsDead);
        }

        return target;
    }
}
