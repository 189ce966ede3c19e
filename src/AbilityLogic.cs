using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for ability effects. Each subclass overrides only the call shapes it supports; the
/// rest are empty, so an unsupported call does nothing.
/// </summary>
public abstract class AbilityLogic : ScriptableObject
{
    [SerializeField]
    int m_baseFactor;

    /// <summary>
    /// Percentage of the base factor that may be added at random per hit. With a base of 40 and 25
    /// here, each hit adds 0 to 10.
    /// </summary>
    [Range(0, 100)]
    [SerializeField]
    protected int m_randomVariationOverBaseFactor;

    /// <summary>
    /// When true, the source's current attack is added after defence has been subtracted, so
    /// defence never reduces the attack part.
    /// </summary>
    [SerializeField]
    protected bool m_useAttackStat = true;



    #region CALLS


    public virtual void CallLogicImplementation(BattleActor source, BattleActorEnemy target, EActorPartIdentifier partID, BattleField field, AbilityEffectData abilityData) { }

    public virtual void CallLogicImplementation(BattleActor source, BattleActor target, BattleField field, AbilityEffectData abilityData) { }

    public virtual void CallLogicImplementation(BattleActor source, List<BattleActor> targets, BattleField field, AbilityEffectData abilityData) { }

    public virtual void CallLogicImplementation(Actor source, Actor target, AbilityEffectData abilityData) { }

    public virtual void CallLogicImplementation(Actor source, List<Actor> targets, AbilityEffectData abilityData) { }

    #endregion



    #region CALCULATION

    /// <summary>
    /// A critical hit needs two rolls to pass: one on the source's luck, then one on half the
    /// target's luck. The second roll is skipped when the source's luck is exactly 100.
    /// </summary>
    protected virtual bool CheckCriticalHit(int sourceLuck, int targetLuck)
    {
        bool isCriticalHit = sourceLuck.SuccessCheck();

        // With a target luck of 30 the second roll runs at 15. A higher target luck therefore
        // makes a critical more likely, not less.
        isCriticalHit = isCriticalHit && (Mathf.RoundToInt(targetLuck * 0.5f).SuccessCheck() || sourceLuck == 100);

        return isCriticalHit;
    }

    protected virtual bool CheckParalysis()
    {
        return BattleConstants.Factors.PARALYSIS_PERCENTAGE.SuccessCheck();
    }

    /// <summary>
    /// With forceApplyMax the roll result is ignored and the full variation is used. A base of 40
    /// with 25% variation gives 10.
    /// </summary>
    protected virtual int GetVariableFactorIncidence(bool forceApplyMax = false)
    {
        // The integer Random.Range excludes its upper bound, so the +1 lets the roll reach the
        // configured maximum.
        int randomIncidence = Random.Range(0, m_randomVariationOverBaseFactor + 1);
        
        float multiplier = forceApplyMax ? m_randomVariationOverBaseFactor * 0.01f : randomIncidence * 0.01f;

        return Mathf.RoundToInt(multiplier * m_baseFactor);
    }

    /// <summary>
    /// Returns a percentage of a given total, rounded. A total of 250 at 30 gives 75.
    /// </summary>
    protected int GetBaseFactor(int totalOverBaseFactor, int percentage)
    {
        return Mathf.RoundToInt(totalOverBaseFactor * percentage * 0.01f);
    }

    protected int GetBaseFactor()
    {
        return m_baseFactor;
    }


    protected string GetShakePresetName(BattleField field, int logicQuantity)
    {
        return string.Empty;
    }



    /// <summary>
    /// Damage against one part of an enemy. Only that part's defence counts, and only when HP is
    /// targeted.
    /// </summary>
    protected int CalculateLogicDamageOverTarget(BattleActor sourceActor, BattleActorEnemy target, EActorPartIdentifier partId, AbilityEffectData ability, bool isTargetingHP)
    {
        // Euphoria raises the luck used for the critical roll. It also forces the maximum random
        // variation further down.
        int sourceActorLuck = sourceActor.StatusEffects.IsEuphoric ? sourceActor.Stats.CurrentLuckRaised : sourceActor.Stats.CurrentLuck;

        bool isCriticalHit = CheckCriticalHit(sourceActorLuck, target.Stats.CurrentLuck);

        /* Obtengo el objetivo del ataque */
        BattleActorPart targetPart = target.GetPart(partId);

        /* Si lo que ataco es la HP, considero la defensa, sino no la considero */
        int targetDefenseConsider = isTargetingHP ? targetPart.Defense : 0;

        /* Saco la diferencia o 0 si el poder de la accion es insuficiente contra la defensa del target */
        int damageCalculated = Mathf.Max(0, GetBaseFactor() - targetDefenseConsider);

        /* Si la accion puede sumarse con el ataque la suma, sino se deja igual */
        damageCalculated = m_useAttackStat ? damageCalculated + (sourceActor.Stats.CurrentAttack) : damageCalculated;

        /* Le suma un valor random para el calculo por cada golpe */
        damageCalculated += GetVariableFactorIncidence(sourceActor.StatusEffects.IsEuphoric);

        /* Si el atacante esta demoralizado se le resta un multiplicador al daño hecho */
        damageCalculated = sourceActor.StatusEffects.HasStatus(ECharacterStatusType.Demoralized) ? Mathf.RoundToInt(damageCalculated * BattleConstants.Factors.DEMORALIZED_FACTOR) : damageCalculated;

        /* Si fue critic, se multiplica el daño */
        damageCalculated = isCriticalHit && !ability.AvoidCriticalCheck ? Mathf.RoundToInt(damageCalculated * BattleConstants.Factors.CRITICAL_FACTOR) : damageCalculated;

        // Order matters: defence is subtracted, then attack and variation are added, then the
        // demoralized and critical multipliers are applied. Only the subtraction is clamped at 0,
        // so attack alone can still deal damage.
        return damageCalculated;
    }

    /// <summary>
    /// Damage against a whole actor. Unlike the part overload, euphoria does not raise luck here;
    /// it only forces maximum variation.
    /// </summary>
    protected int CalculateLogicDamageOverTarget(BattleActor source, BattleActor target, AbilityEffectData ability, bool isTargetingHP)
    {
        bool isCriticalHit = CheckCriticalHit(source.Stats.CurrentLuck, target.Stats.CurrentLuck);

        /* Si lo que ataco es la HP, considero la defensa, sino no la considero */
        int targetDefense = 0;

        if (isTargetingHP)
        {
            if (target is BattleActorEnemy)
            {
                List<BattleActorPart> targetParts = (target as BattleActorEnemy).Data.ActorParts;

                int defensePooled = 0;
                foreach (BattleActorPart part in targetParts)
                    defensePooled += part.Defense;

                // The parts' defences are averaged; an enemy with no parts keeps a defence of 0.
                // Parts with defences 10, 20 and 31 give 61 / 3 = 20, because integer division
                // already floors.
                if (targetParts.Count > 0)
                    targetDefense = Mathf.FloorToInt(defensePooled / targetParts.Count);
            }
            else
            {
                BattleActorAlly ally = target as BattleActorAlly;
                // For allies, each equipped slot adds that item's defence bonus on top of the
                // current defence.
                targetDefense = target.Stats.CurrentDefense;

                if (ally.Armor != null)
                    targetDefense += ally.Stats.GetStatsFromEquipment(BattleConstants.Stats.DefenseStatID, ally.Armor);
                if (ally.Helmet != null)
                    targetDefense += ally.Stats.GetStatsFromEquipment(BattleConstants.Stats.DefenseStatID, ally.Helmet);
                if (ally.Accessory != null)
                    targetDefense += ally.Stats.GetStatsFromEquipment(BattleConstants.Stats.DefenseStatID, ally.Accessory);
                if (ally.Weapon != null)
                    targetDefense += ally.Stats.GetStatsFromEquipment(BattleConstants.Stats.DefenseStatID, ally.Weapon);
            }
        }

        /* Saco la diferencia o 0 si el poder de la accion es insuficiente contra la defensa del target */
        int damageCalculated = Mathf.Max(0, GetBaseFactor() - targetDefense);

        /* Si la accion puede sumarse con el ataque la suma, sino se deja igual */
        damageCalculated = m_useAttackStat ? damageCalculated + (source.Stats.CurrentAttack) : damageCalculated;

        /* Le suma un valor random para el calculo por cada golpe */
        damageCalculated += GetVariableFactorIncidence(source.StatusEffects.IsEuphoric);

        /* Si el atacante esta demoralizado se le resta un multiplicador al daño hecho */
        damageCalculated = source.StatusEffects.HasStatus(ECharacterStatusType.Demoralized) ? Mathf.RoundToInt(damageCalculated * BattleConstants.Factors.DEMORALIZED_FACTOR) : damageCalculated;

        /* Si fue critic, se multiplica el daño */
        damageCalculated = isCriticalHit && !ability.AvoidCriticalCheck ? Mathf.RoundToInt(damageCalculated * BattleConstants.Factors.CRITICAL_FACTOR) : damageCalculated;

        return damageCalculated;
    }

    #endregion
}
