/*
 * Wraps a party member for battle. It takes the actor's data, level, gear and unlocked abilities,
 * builds fresh Stats and StatusEffects, and then applies the actor's persistent HP and morale.
 * Animation, text and stat-bar requests from battle code are passed on to the ActorUI panel it was
 * built with.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class BattleActorAlly : BattleActor
{
    private ActorData m_data;
    private Stats m_stats;
    private ActorUI m_actorUI;
    private StatusEffects m_statusEffects;
    private Item m_weapon;
    private Item m_armor;
    private Item m_helmet;
    private Item m_accessory;
    /// <summary>
    /// The same list object as the actor's AbilitiesUnlocked, so changes made through either are
    /// seen by both.
    /// </summary>
    private List<AbilityEffectData> m_abilitiesUnlocked;

    /// <summary>
    /// Computed once in the constructor from the stat customizers at the actor's level then.
    /// </summary>
    private int m_totalMorale;
    private int m_totalHP;
    private int m_currentLevel;

    public BattleActorAlly(Actor actor, ActorUI actorUI)
    {
        m_data = actor.ConcreteData;
        m_actorUI = actorUI;
        m_currentLevel = actor.CurrentLevel;

        // Find returns null when ActorData has no "hp" or "morale" customizer, and the call then
        // throws, so both must exist.
        m_totalHP = m_data.StatCustomizers.Find(x => x.StatID.Equals("hp")).GetStatAtLevel(actor.CurrentLevel);
        m_totalMorale = m_data.StatCustomizers.Find(x => x.StatID.Equals("morale")).GetStatAtLevel(actor.CurrentLevel);

        // Gear is read once; later slot changes on the actor don't reach this battle copy, and
        // SetWeapon changes only the battle weapon.
        m_weapon = actor.CurrentWeapon;
        m_armor = actor.CurrentArmor;
        m_helmet = actor.CurrentHelmet;
        m_accessory = actor.CurrentAccessory;
        m_abilitiesUnlocked = actor.AbilitiesUnlocked;

        m_stats = new Stats(actor);
        m_statusEffects = new StatusEffects();

        // Get the actor's persistent stats and modify the HP and MORALE
        m_stats.AddToStat("hp", actor.PersistentStats.GetStatValue("hp", true), true);
        // Persistent values replace those of the fresh Stats after it is built, so carried-over
        // damage or morale is applied; an hp of 0 puts the ally straight into the dead
        // state.
        m_stats.AddToStat("morale", actor.PersistentStats.GetStatValue("morale", true), true);
    }

    public override string ID => m_data.ID;
    public override ActorData Data => m_data;
    public override Stats Stats => m_stats;
    public ActorUI ActorUI => m_actorUI;
    public override StatusEffects StatusEffects => m_statusEffects;
    public override bool IsDead => m_stats.IsDead;
    public override Item Weapon => m_weapon;
    public Item Armor => m_armor;
    public Item Helmet => m_helmet;
    public Item Accessory => m_accessory;
    public List<AbilityEffectData> AbilitiesUnlocked => m_abilitiesUnlocked;
    public override int TotalMorale => m_totalMorale;
    public override int TotalHP => m_totalHP;
    public override int CurrentLevel => m_currentLevel;

    /// <summary>
    /// Returns null when no unlocked ability has this ID.
    /// </summary>
    public AbilityEffectData GetUnlockedAbility(string abilityId) { return m_abilitiesUnlocked.Find(x => x.ID.Equals(abilityId)); }

    private void CheckSpecialStatus()
    {
        
    }

    public override void HandleStatusEffectAdded(ECharacterStatusType status)
    {
        if (IsDead)
            return;
    }

    public override void HandleStatusEffectRemoved(ECharacterStatusType status)
    {
        if (IsDead)
            return;
    }

    public override void PerformActorDeath()
    {
    }

    public override void PlayAnimation(EBattleAnimationTarget target, string state)
    {
        // Null or empty states are ignored here and give a duration of 0 in GetAnimationDuration.
        if (string.IsNullOrEmpty(state))
            return;

        m_actorUI.PlayAnimation(target, state);
    }

    public override float GetAnimationDuration(EBattleAnimationTarget target, string state)
    {
        if (string.IsNullOrEmpty(state))
            return 0f;

        return m_actorUI.GetAnimationDuration(target, state);
    }

    public override void SetWeapon(Item weapon)
    {
        m_weapon = weapon;
    }

    public override void UnsubscribeEvents()
    {
        
    }

    public override void SetAnimatedText(string targetState, string text)
    {
        m_actorUI.SetPortraitText(targetState, text);
    }

    public override void SetStatUI(ActorStatsUI.EStatBarTarget target, int previousValue, int newValue)
    {
        // The tween time is always used here, because ignoreInterpolationTime keeps its default of
        // false.
        m_actorUI.SetStatBar(target, previousValue, newValue);
    }
}
