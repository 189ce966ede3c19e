/*
 * Holds an actor's current stat values by string ID, together with percentage buffs and the growth
 * customizers that set each stat's maximum for a level. GetStatValue adds buff and equipment
 * modifiers to the stored value, except for hp and morale. AddToStat clamps each write to a
 * maximum and raises OnStatsModified, plus OnStatsOwnerDeath when hp ends at or below zero.
 * Equipment bonuses come from the owner actor, looked up by ID through EntityManager, and are
 * skipped for instances built from raw ActorData. CountStatBuffTurn counts buffs down once per
 * call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Stats
{    
    /// <summary>
    /// Raised by AddToStat with the stat ID, the value before the change and the clamped value
    /// after it.
    /// </summary>
    public event Action<string, int, int> OnStatsModified;
    public event Action OnStatsOwnerDeath;

    [SerializeField] private Dictionary<string, StatBuff> m_statBuffs;
    [SerializeField] private Dictionary<string, int> m_statValues;
    /// <summary>
    /// True when built from ActorData alone, so equipment adds nothing to values or maxima until
    /// UpdateStats sets it to false.
    /// </summary>
    private bool m_ignoreEquipment;
    private string m_ownerID;
    /// <summary>
    /// Level used for every maximum and buff calculation. It comes from construction and is
    /// refreshed from the owner's CurrentLevel in UpdateStats.
    /// </summary>
    private int m_referenceLevel;

    /// <summary>
    /// Maps stat ID to its growth asset; a stat without an entry has a maximum of 0.
    /// </summary>
    private Dictionary<string, StatGrowthCustomizer> m_customizers;

    /// <summary>
    /// Builds stats from data at the given level, with equipment ignored.
    /// </summary>
    public Stats(ActorData actorData, int initialLevel)
    {
        m_statValues = new Dictionary<string, int>();
        m_statBuffs = new Dictionary<string, StatBuff>();
        m_customizers = new Dictionary<string, StatGrowthCustomizer>();

        m_ignoreEquipment = true;
        m_ownerID = actorData.ID;
        m_referenceLevel = initialLevel;
        InitializeStats(actorData);
    }

    /// <summary>
    /// Builds stats for an existing actor at its data's InitialLevel, counting that actor's
    /// equipment.
    /// </summary>
    public Stats(Actor actor)
    {
        m_statValues = new Dictionary<string, int>();
        m_statBuffs = new Dictionary<string, StatBuff>();
        m_customizers = new Dictionary<string, StatGrowthCustomizer>();

        m_ignoreEquipment = false;
        m_ownerID = actor.ID;
        m_referenceLevel = actor.ConcreteData.InitialLevel;
        InitializeStats(actor.ConcreteData);
    }

    #region Properties
    public int BuffsCount { get  { return m_statBuffs?.Count ?? 0; } }
    /// <summary>
    /// An owner without an hp stat counts as dead.
    /// </summary>
    public bool IsDead { get { return m_statValues.ContainsKey("hp") ? m_statValues["hp"] <= 0 : true; } }

    public int CurrentHP { get { return GetStatValue("hp"); } }
    public int CurrentMorale { get { return GetStatValue("morale"); } }
    public int CurrentAgility { get { return GetStatValue("agility"); } }
    public int CurrentDefense { get { return GetStatValue("defense"); } }
    public int CurrentAttack { get { return GetStatValue("attack"); } }
    public int CurrentLuck { get { return GetStatValue("luck"); } }

    /// <summary>
    /// Always 100, independent of the stored luck value.
    /// </summary>
    public int CurrentLuckRaised { get { return 100; } }

    /// <summary>
    /// Integer division, so agility 51 gives 25.
    /// </summary>
    public int EvasionPercentage { get { return CurrentAgility / 2; } }
    public int EvasionPercentageRaised
    {
        get
        {
            // For example, agility 50 gives 25 evasion, plus RoundToInt(6.25) = 6, for 31.
            int percentage = Mathf.RoundToInt(EvasionPercentage * 0.25f);
            return EvasionPercentage + percentage;
        }
    }
    #endregion
    
    // Stats base calculations
    public void UpdateStats(Actor owner, bool overrideWithMaxValues = false)
    {
        // Only playable actors with customizers are refreshed; anything else returns with the
        // state unchanged.
        if (owner == null) return;

        if (owner.ConcreteData == null)
        {
            return;
        }

        if (owner.ConcreteData.StatCustomizers == null) return;

        if (!owner.ConcreteData.IsPlayableActor) return;

        m_referenceLevel = owner.CurrentLevel;
        m_ignoreEquipment = false;
        m_ownerID = owner.ID;
        // The map is rebuilt from the owner's data, and Dictionary.Add throws if two customizers
        // share a StatID.
        m_customizers = new Dictionary<string, StatGrowthCustomizer>();

        foreach (var customizer in owner.ConcreteData.StatCustomizers)
        {
            m_customizers.Add(customizer.StatID, customizer);

            // With overrideWithMaxValues, stats already present are reset to their growth value at
            // the new level, without equipment bonuses; stats not present are not added.
            if (overrideWithMaxValues && m_statValues.ContainsKey(customizer.StatID))
            {
                m_statValues[customizer.StatID] = customizer.GetStatAtLevel(m_referenceLevel);
            }
        }
    }

    private void InitializeStats(ActorData actorData)
    {
        foreach (var customizer in actorData.StatCustomizers)
        {
            // Null entries are skipped, while duplicate StatIDs make Add throw.
            if (customizer == null) continue;
            m_statValues.Add(customizer.StatID, customizer.GetStatAtLevel(m_referenceLevel));
            m_customizers.Add(customizer.StatID, customizer);
        }

        // Morale starts at 50 regardless of its growth curve, when the actor has that stat.
        if (m_statValues.ContainsKey("morale"))
        {
            m_statValues["morale"] = 50;
        }
    }

    public void AddToStat(string statID, int value, bool overrideValue = false)
    {
        int statValue;
        // Unknown stat IDs are ignored. overrideValue sets the value instead of adding to it.
        if (m_statValues.TryGetValue(statID, out statValue))
        {
            var oldValue = m_statValues[statID];
            m_statValues[statID] = overrideValue ? value : statValue + value;
            // hp and morale are capped by their equipment-inclusive maxima, and other stats by
            // their growth value alone, before reads add modifiers on top.
            var maxValue = GetMaxStatAtLevel(statID, m_referenceLevel);

            if (statID == "hp")
            {
                maxValue = GetMaxHP();
            }
            else if(statID == "morale")
            {
                maxValue = GetMaxMorale();
            }

            // CapNumber is given 0 as the floor and the chosen maximum as the ceiling.
            m_statValues[statID] = (int)SybevikExtensions.CapNumber(m_statValues[statID], 0f, maxValue);
            OnStatsModified.SafeInvoke(statID, oldValue, m_statValues[statID]);

            // Raised after every hp change that leaves hp at or below zero, including further
            // changes to an owner already at zero.
            if (IsDead && statID == "hp")
            {
                OnStatsOwnerDeath.SafeInvoke();
            }
        }
    }

    // Checks all modifiers from other sources and buffs
    public int GetModifiersValue(string statID)
    {
        int modifierValueQuantity = 0;

        // The buff percentage applies to the stat's growth maximum at the reference level, not to
        // the stored value; a 20% buff on attack with maximum 45 adds 9.
        modifierValueQuantity += GetBuffValue(statID, GetMaxStatAtLevel(statID, m_referenceLevel));
        modifierValueQuantity += GetOwnerEquipmentValue(statID);

        return modifierValueQuantity;
    }

    public int GetOwnerEquipmentValue(string statID)
    {
        if (m_ignoreEquipment) return 0;

        int value = 0;
        // Looks the owner up on every call; returns 0 when equipment is ignored or no actor comes
        // back.
        var owner = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_ownerID);

        if (owner == null) return 0;

        if (owner.CurrentWeapon != null)
        {
            value += GetStatsFromEquipment(statID, owner.CurrentWeapon);    
        }

        if (owner.CurrentHelmet != null)
        {
            value += GetStatsFromEquipment(statID, owner.CurrentHelmet);
        }

        if (owner.CurrentArmor != null)
        {
            value += GetStatsFromEquipment(statID, owner.CurrentArmor);
        }

        if (owner.CurrentAccessory != null)
        {
            value += GetStatsFromEquipment(statID, owner.CurrentAccessory);
        }

        return value;
    }

    public int GetStatValue(string statID, bool forceIgnoreModifiers = false)
    {
        int value = 0;

        // hp and morale return the raw stored value, and other stats add buff and equipment
        // modifiers unless forceIgnoreModifiers is set. A missing stat returns -1.
        if (m_statValues.TryGetValue(statID, out value))
        {
            bool isHP = statID == "hp";
            bool isMorale = statID == "morale";
            return value + ((isHP || isMorale || forceIgnoreModifiers ) ? 0 : GetModifiersValue(statID));
        }
        else
        {
            // Should not happen
            return -1;
        }
    }

    /// <summary>
    /// One buff per stat ID. A new buff stores turnDuration + 1 for the per-turn countdown. An
    /// existing buff only has its duration replaced with turnDuration as given, keeping its
    /// percentage.
    /// </summary>
    public void AddBuff(string statOwner, int percentageOverStat, int turnDuration, bool isPermanent)
    {
        if (!m_statBuffs.ContainsKey(statOwner))
        {
            var buff = new StatBuff(statOwner, percentageOverStat, turnDuration + 1, isPermanent);
            m_statBuffs.Add(statOwner, buff);
        }
        else
        {
            var buff = m_statBuffs[statOwner];
            buff.TurnsDuration = turnDuration;
        }
    }

    public string RemoveStatBuff(string statOwner)
    {
        m_statBuffs.Remove(statOwner);
        // Returns the key passed in, whether or not a buff was removed.
        return statOwner;
    }

    public void RemoveAllStatBuffs(bool removePermanent = true)
    {
        // Keys are copied because removing entries while enumerating a dictionary throws. With
        // removePermanent false, permanent buffs remain.
        var buffKeysToRemove = new List<string>(m_statBuffs.Keys);

        foreach (var buff in buffKeysToRemove)
        {
            if (removePermanent)
            {
                RemoveStatBuff(buff);
            }
            else if(!m_statBuffs[buff].IsPermanent)
            {
                RemoveStatBuff(buff);
            }
        }
    }

    public List<string> CountStatBuffTurn()
    {
        // Permanent buffs never count down. Others lose one turn per call and are removed when
        // they reach exactly 0, so AddBuff with 2 turns stores 3 and the buff is removed on the
        // third call.
        var buffKeysToRemove = new List<string>(m_statBuffs.Keys);

        var removedStatBuffsKeys = new List<string>();

        foreach (var statBuffKey in buffKeysToRemove)
        {

            if (!m_statBuffs[statBuffKey].IsPermanent)
            {
                var turnsDuration = m_statBuffs[statBuffKey].TurnsDuration;
                turnsDuration--;

                if (turnsDuration == 0)
                {
                    var statID = RemoveStatBuff(statBuffKey);
                    removedStatBuffsKeys.Add(statID);
                }
                else
                {
                    m_statBuffs[statBuffKey].TurnsDuration = turnsDuration;
                }
            }
        }

        return removedStatBuffsKeys;
    }

    // Give me the Max value allowed for a stat array
    // That depends on the given level
    public int GetMaxStatAtLevel(string statId, int level)
    {
        // Returns the customizer's growth value, or 0 when no customizer is registered for the ID.
        if (m_customizers != null && m_customizers.ContainsKey(statId))
        {
            var customizer = m_customizers[statId];
            return customizer.GetStatAtLevel(level);
        }
        else
        {
            return 0;
        }
    }

    public int GetMaxHP()
    {
        return GetMaxWithEquipmentStats("hp", m_referenceLevel);
    }

    public int GetMaxMorale()
    {
        return GetMaxWithEquipmentStats("morale", m_referenceLevel);
    }

    /// <summary>
    /// Adds each equipment slot's modifier for the stat to the growth maximum, with null slots
    /// adding 0. Returns the growth maximum alone when equipment is ignored or no owner ID is set.
    /// </summary>
    public int GetMaxWithEquipmentStats(string statId, int level)
    {
        int currentMax = GetMaxStatAtLevel(statId, level);

        if (m_ignoreEquipment || string.IsNullOrEmpty(m_ownerID)) return currentMax;

        var owner = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_ownerID);

        if (owner != null)
        {
            currentMax += GetStatsFromEquipment(statId, owner.CurrentWeapon);
            currentMax += GetStatsFromEquipment(statId, owner.CurrentArmor);
            currentMax += GetStatsFromEquipment(statId, owner.CurrentHelmet);
            currentMax += GetStatsFromEquipment(statId, owner.CurrentAccessory);
        }

        return currentMax;
    }

    public int GetBuffValue(string statID, int currentValue)
    {
        // Check if we have a buff in this status
        if (m_statBuffs.ContainsKey(statID))
        {
            var buff = m_statBuffs[statID];
            // Since percentage is based on 100 we need to use 0.01 of the current value multiplied by
            // actual value
            return Mathf.RoundToInt(buff.Percentage * currentValue * 0.01f);   
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns the Quantity of the first item modifier whose StatID matches. Returns 0 when the
    /// item, its data, its modifier list or a match is missing.
    /// </summary>
    public int GetStatsFromEquipment(string statID, Item equip)
    {
        if(equip == null) return 0;
        if (equip.Data == null) return 0;
        if (equip.Data.ItemStatModifiers == null) return 0;

        var itemStats = equip.Data.ItemStatModifiers;
        if(itemStats != null)
        {
            var modifier = itemStats.Find(
                x => x.StatID.Equals(statID)
            );
            if(modifier != null)
            {
                return modifier.Quantity;
            }
        }

        return 0;
    } 
}
