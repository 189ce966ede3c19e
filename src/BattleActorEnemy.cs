/*
 * Represents an enemy in battle. It builds Stats from the field descriptor's data and level, takes
 * max HP from those stats, and spawns the enemy's battle prefab hidden under the given parent. The
 * spawned BattleActorBehaviour holds the targetable parts, and m_selectedPartIndex points into its
 * Parts list. Part data is then looked up in ActorData by the selected behaviour's identifier.
 * Animation, text and stat-bar requests go to the behaviour, except ability animations, which use
 * the separate abilities animator when one was given.
 */
using UnityEngine;
using TMPro;
using System.Linq;

public class BattleActorEnemy : BattleActor
{
    private Item m_weapon;
    private ActorData m_data;
    /// <summary>
    /// Index into the behaviour's Parts list, not into ActorData.ActorParts; SetPartIndexSelected
    /// stores any value given, so callers keep it inside Parts.
    /// </summary>
    private int m_selectedPartIndex;
    private Stats m_stats;
    private StatusEffects m_statusEffects;
    private BattleActorBehaviour m_battleActorBehaviour;
    private int m_totalHP;
    private int m_currentLevel;
    private Animator m_abilitiesAnimator;

    public BattleActorEnemy(BattleFieldEnemyDescriptor descriptor, Transform parent, Animator abilitiesAnimator)
    {
        m_data = descriptor.ActorData;
        m_currentLevel = descriptor.InitialLevel;
        m_stats = new Stats(descriptor.ActorData, m_currentLevel);
        m_totalHP = m_stats.GetMaxStatAtLevel("hp", m_currentLevel);
        m_statusEffects = new StatusEffects();
        m_selectedPartIndex = 0;
        m_abilitiesAnimator = abilitiesAnimator;

        InstantiateBehaviour(descriptor, parent);
    }

    public override Item Weapon => m_weapon;
    public override ActorData Data => m_data;
    public int SelectedPartIndex => m_selectedPartIndex;
    /// <summary>
    /// These getters go through the behaviour, so they need it alive; after RemoveBehaviour it is
    /// null.
    /// </summary>
    public BattlePartIdBehaviour SelectedPartBehaviour => m_battleActorBehaviour.Parts[m_selectedPartIndex];
    /// <summary>
    /// Returns null when ActorData has no part with the selected behaviour's identifier.
    /// </summary>
    public BattleActorPart SelectedPart => GetPart(SelectedPartBehaviour.PartIdentifier);
    public override Stats Stats => m_stats;
    public override StatusEffects StatusEffects => m_statusEffects;
    public BattleActorBehaviour Behaviour => m_battleActorBehaviour;
    public int PartsCount => m_battleActorBehaviour.Parts.Count;

    public override string ID => m_data.ID;
    public override bool IsDead => m_stats.IsDead;
    public override int TotalMorale => 0;
    public override int TotalHP => m_totalHP;
    public override int CurrentLevel => m_currentLevel;

    /// <summary>
    /// Gets the battle actor part with the specified identifier
    /// </summary>
    /// <param name="partID"></param>
    /// <returns></returns>
    public BattleActorPart GetPart(EActorPartIdentifier partID)
    {
        return m_data.ActorParts.Find(x => x.Identifier.Equals(partID));
    }

    /// <summary>
    /// Gets the battle actor part behaviour with the specified identifier
    /// </summary>
    /// <param name="partID"></param>
    /// <returns></returns>
    public BattlePartIdBehaviour GetPartBehaviour(EActorPartIdentifier partID)
    {
        return m_battleActorBehaviour.Parts.Find(x => x.PartIdentifier.Equals(partID));
    }

    /// <summary>
    /// Sets the specified part index as the current battle part
    /// </summary>
    /// <param name="index"></param>
    public void SetPartIndexSelected(int index)
    {
        m_selectedPartIndex = index;
    }

    /// <summary>
    /// Sets the battle part with the provided identifier as the current battle part
    /// </summary>
    /// <param name="partID"></param>
    public void SetPartTypeIdentifier(EActorPartIdentifier partID)
    {
        // An identifier with no matching behaviour part selects index 0. The loop finds the
        // position of the found object by reference, so the first part with that identifier wins.
        var partBehaviour = m_battleActorBehaviour.Parts.Find(x => x.PartIdentifier.Equals(partID));
        if (partBehaviour != null)
        {
            int index = 0;
            foreach (var part in m_battleActorBehaviour.Parts)
            {
                if (partBehaviour == part)
                {
                    SetPartIndexSelected(index);
                    break;
                }
                ++index;
            }
        }
        else
        {
            SetPartIndexSelected(0);
        }
    }

    /// <summary>
    /// Changes visibility state on the battle actor behavior
    /// </summary>
    /// <param name="visible"></param>
    public void SetBehaviourVisible(bool visible)
    {
        m_battleActorBehaviour.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Removes the battle actor behaviour from the scene
    /// </summary>
    public void RemoveBehaviour()
    {
        // Unity destroys the object at the end of the frame, but the field is cleared now, so
        // members that use the behaviour can't be called after this.
        UnityEngine.Object.Destroy(m_battleActorBehaviour.gameObject);
        m_battleActorBehaviour = null;
    }

    private void InstantiateBehaviour(BattleFieldEnemyDescriptor descriptor, Transform parent)
    {
        m_battleActorBehaviour = UnityEngine.Object.Instantiate(descriptor.ActorData.BattlePrefab);
        // Adds the instance ID as a suffix so several copies of the same prefab get distinct
        // names.
        m_battleActorBehaviour.name += $"-{m_battleActorBehaviour.GetInstanceID()}";
        // Position is set before parenting, and SetParent with worldPositionStays false keeps it
        // as the local position, so the descriptor's position ends up as an offset from parent.
        m_battleActorBehaviour.transform.position = descriptor.BattleActorWorldPosition;
        m_battleActorBehaviour.transform.SetParent(parent, false);
        // The behaviour stays hidden until SetBehaviourVisible(true) is called; PerformActorDeath
        // hides it again.
        SetBehaviourVisible(false);
        m_battleActorBehaviour.Initialize();
    }

	public override void SetWeapon(Item weapon)
	{
		m_weapon = weapon;
	}

	public override void UnsubscribeEvents()
	{
		
	}

	public override void HandleStatusEffectAdded(ECharacterStatusType status)
    {
      
    }

    public override void HandleStatusEffectRemoved(ECharacterStatusType status)
    {
       
    }

    public override void PerformActorDeath()
    {
        SetBehaviourVisible(false);
    }

    public override void PlayAnimation(EBattleAnimationTarget target, string state)
    {
        if (string.IsNullOrEmpty(state))
            return;
        // Ability states go to the abilities animator and are skipped if it is absent or has no
        // such clip; all other targets go to the behaviour.
        if (target == EBattleAnimationTarget.Ability)
        {
            if (m_abilitiesAnimator != null)
            {
                if (m_abilitiesAnimator.ClipExist(state))
                    m_abilitiesAnimator.SetTrigger(state);
            }
        }
        else
            m_battleActorBehaviour.PlayAnimation(target, state);
    }


	public override void SetAnimatedText(string targetState, string text)
	{
        m_battleActorBehaviour.SetAnimatedText(targetState, text);
    }

    public override float GetAnimationDuration(EBattleAnimationTarget target, string stateName)
    {
        if (string.IsNullOrEmpty(stateName))
            return 0f;

        // Without an abilities animator, Ability durations fall through to the behaviour's own
        // lookup.
        if (target == EBattleAnimationTarget.Ability && m_abilitiesAnimator != null)
            return m_abilitiesAnimator.GetClipDuration(stateName);

        return m_battleActorBehaviour.GetClipDuration(target, stateName);
    }

    public override void SetStatUI(ActorStatsUI.EStatBarTarget target, int previousValue, int newValue)
    {
        // Total HP is passed as the total for whichever bar is targeted.
        m_battleActorBehaviour.SetStatBar(target, TotalHP, previousValue, newValue);
    }
}
