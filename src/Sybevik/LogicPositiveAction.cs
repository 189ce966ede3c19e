/*
 * Ability logic that raises one stat of one target; m_targetStatId chooses the stat, and hp or
 * morale picks the animation and stat bar. In battle, the amount combines base and variable
 * factors, an optional attack bonus, a demoralized factor and a critical multiplier. It is applied
 * to the target at once, while its display is queued on the field: floating text and impact sound
 * together, then the bar update, then an optional morale message. Outside battle, only base plus
 * variable is added to the actor's persistent stats.
 */
namespace Sybevik
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Sybevik/Data/Logics/Logic Positive Action")]
    [System.Serializable]
    public class LogicPositiveAction : AbilityLogic
    {
        [SerializeField] private string m_targetStatId;
        #region Properties
        private bool IsTargetingHP
        {
            get { return m_targetStatId == "hp"; }
        }

        private bool IsTargetingMorale
        {
            get { return m_targetStatId == "morale"; }
        }
        #endregion

        public override void CallLogicImplementation(BattleActor source, BattleActor target, BattleField field, AbilityEffectData abilityData)
        {
            #region Get Factors
            // Base
            int totalFactor = GetBaseFactor() + GetVariableFactorIncidence();

            // luck
            int sourceLuck = source.StatusEffects.IsEuphoric ? source.Stats.CurrentLuckRaised : source.Stats.CurrentLuck;
            // Source luck uses the raised value while the source is euphoric and is checked
            // against the target's luck. For example, base 10 and variable 2 give 12, and attack 5
            // makes it 17. The demoralized and critical factors then scale that with rounding, and
            // the critical factor is skipped when AvoidCriticalCheck is set.
            bool isCriticalHit = CheckCriticalHit(sourceLuck, target.Stats.CurrentLuck);

            // attack
            totalFactor = m_useAttackStat ? totalFactor + source.Stats.CurrentAttack : totalFactor;

            // demoralized factor
            totalFactor = source.StatusEffects.HasStatus(ECharacterStatusType.Demoralized) ? Mathf.RoundToInt(totalFactor * BattleConstants.Factors.DEMORALIZED_FACTOR) : totalFactor;

            // critical factor
            totalFactor = (isCriticalHit && !abilityData.AvoidCriticalCheck) ? Mathf.RoundToInt(totalFactor * BattleConstants.Factors.CRITICAL_FACTOR) : totalFactor;

            #endregion Get Factors

            // The before and after values are captured now, so the bar animates between them even
            // though it updates later.
            int previousValue = target.Stats.GetStatValue(m_targetStatId);
            target.Stats.AddToStat(m_targetStatId, totalFactor);
            int newValue = target.Stats.GetStatValue(m_targetStatId);

            #region Animations
            string targetAnim = IsTargetingMorale ? "MoraleUp" : "Heal";

            BattleAnimationProcess textAnim = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, targetAnim);
            // The text shows the computed amount, not the difference between the captured values.
            textAnim.SetAnimationText(totalFactor.ToString());

            BattleAnimationProcess sfxAnim = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
            });

            // The bar update runs in the completion callback: top bar for hp, bottom bar for
            // morale, and no bar for any other stat id.
            field.BattleAnimations.AppendAnimations(new System.Collections.Generic.List<BattleAnimationProcess>() { textAnim, sfxAnim }, EBattleAnimationMode.MaxTime, () =>
                {
                    if (m_targetStatId == "hp")
                    {
                        target.SetStatUI(ActorStatsUI.EStatBarTarget.Top, previousValue, newValue);

                        // A target at zero or less hp before the heal is put back into its Idle
                        // animation.
                        if (previousValue <= 0)
                        {
                            target.PlayAnimation(EBattleAnimationTarget.Actor, "Idle");
                        }
                    }
                    else if (m_targetStatId == "morale")
                    {
                        target.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousValue, newValue);
                    }
                });

            // The morale message appears only for a living target and an ability that is not a
            // weapon ability.
            if (!target.IsDead && IsTargetingMorale && !abilityData.IsWeaponAbility)
            {
                field.BattleAnimations.AppendAnonymousCallbackSkippableFlow(() =>
                {
                    field.UI.DescriptionUI.SetVisible(true);
                    field.UI.DescriptionUI.ShowActorGainMoraleDescription(target.Data.Name);
                }, () =>
                {
                    field.UI.DescriptionUI.SetVisible(false);
                }, BattleDescriptionUI.MESSAGE_DURATION);
            }
            #endregion
        }

        public override void CallLogicImplementation(Actor source, Actor target, AbilityEffectData abilityData)
        {
            #region Get Factors            
            // Base
            int totalFactor = GetBaseFactor() + GetVariableFactorIncidence();
            #endregion Get Factors

            target.PersistentStats.AddToStat(m_targetStatId, totalFactor);
        }
    }
}
