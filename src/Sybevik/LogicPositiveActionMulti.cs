/*
 * Multi-target version of the positive action. Each target in the list gets its own boost,
 * critical check included, and all floating texts plus one impact sound are queued as a single
 * group. Previous stat values are cached per target so that the group's completion callback can
 * animate each target's bar. Morale gains from non-weapon abilities then queue one skippable
 * message per target. Outside battle, each target simply gets base plus variable added to its
 * persistent stats.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sybevik
{
    [CreateAssetMenu(menuName = "Sybevik/Data/Logics/Logic Positive Action Multi")]
    [System.Serializable]
    public class LogicPositiveActionMulti : AbilityLogic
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

        public override void CallLogicImplementation(BattleActor source, List<BattleActor> targets, BattleField field, AbilityEffectData abilityData)
        {
            // Cache target pre-informations
            Dictionary<BattleActor, int> previousValues = new Dictionary<BattleActor, int>();
            var animations = new List<BattleAnimationProcess>();

            foreach (var target in targets)
            {
                #region Get Factors
                // Base
                int totalFactor = GetBaseFactor();

                // luck
                int sourceLuck = source.StatusEffects.IsEuphoric ? source.Stats.CurrentLuckRaised : source.Stats.CurrentLuck;
                // Critical is checked per target against that target's luck, so results can differ
                // between targets.
                bool isCriticalHit = CheckCriticalHit(sourceLuck, target.Stats.CurrentLuck);

                // attack
                totalFactor = m_useAttackStat ? totalFactor + source.Stats.CurrentAttack : totalFactor;

                // Unlike the single-target logic, the variable incidence is added here, after the
                // attack, and given the euphoric flag.
                totalFactor += GetVariableFactorIncidence(source.StatusEffects.IsEuphoric);

                // demoralized factor
                totalFactor = source.StatusEffects.HasStatus(ECharacterStatusType.Demoralized) ? Mathf.RoundToInt(totalFactor * BattleConstants.Factors.DEMORALIZED_FACTOR) : totalFactor;

                // critical factor
                totalFactor = (isCriticalHit && !abilityData.AvoidCriticalCheck) ? Mathf.RoundToInt(totalFactor * BattleConstants.Factors.CRITICAL_FACTOR) : totalFactor;
                #endregion Get Factors

                int previousValue = target.Stats.GetStatValue(m_targetStatId);
                // Dictionary.Add throws if the same BattleActor appears twice in targets, so the
                // list must not repeat a target.
                previousValues.Add(target, previousValue);

                // Each stat changes immediately inside the loop; only the display is deferred.
                target.Stats.AddToStat(m_targetStatId, totalFactor);

                #region Animations
                string targetAnim = IsTargetingMorale ? "MoraleUp" : "Heal";

                BattleAnimationProcess textAnim = BattleAnimationProcess.Create(EBattleAnimationTarget.Text, target, targetAnim);
                textAnim.SetAnimationText(totalFactor.ToString());

                // Text processes are collected here and appended together as one group below.
                animations.Add(textAnim);
            }

            BattleAnimationProcess sfxAnim = BattleAnimationProcess.Create(() =>
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent(abilityData.ImpactAudioEffect);
            });

            // A single impact sound serves the whole group.
            animations.Add(sfxAnim);

            field.BattleAnimations.AppendAnimations(animations, EBattleAnimationMode.MaxTime, () =>
            {
                foreach (var target in targets)
                {
                    // The new value is read when the callback runs rather than cached, unlike the
                    // previous value.
                    var newValue = target.Stats.GetStatValue(m_targetStatId);

                    if (m_targetStatId == "hp")
                    {
                        var previousValue = previousValues[target];
                        target.SetStatUI(ActorStatsUI.EStatBarTarget.Top, previousValue, newValue);

                        // Targets at zero or less hp before the heal return to Idle.
                        if (previousValue <= 0)
                        {
                            target.PlayAnimation(EBattleAnimationTarget.Actor, "Idle");
                        }
                    }
                    else if (m_targetStatId == "morale")
                    {
                        var previousValue = previousValues[target];
                        target.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, previousValue, newValue);
                    }
                }
            });
            #endregion

            // One skippable message is queued per target, in list order, each naming that target.
            if (IsTargetingMorale && !abilityData.IsWeaponAbility)
            {
                foreach (var target in targets)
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
            }
        }

        /// <summary>
        /// Outside battle there is no luck, attack or critical; base plus variable is recomputed
        /// and added for each target.
        /// </summary>
        public override void CallLogicImplementation(Actor source, List<Actor> targets, AbilityEffectData abilityData)
        {
            foreach (var target in targets)
            {
                #region Get Factors            
                // Base
                int totalFactor = GetBaseFactor() + GetVariableFactorIncidence();
                #endregion Get Factors

                target.PersistentStats.AddToStat(m_targetStatId, totalFactor);
            }
        }
    }
}
