/*
 * Drives an actor's presence in the battle view: its body and floating-text animators, named text
 * labels, part markers and stat bars. Initialize must run before SetAnimatedText, because it
 * builds the lookup from state to label out of m_animatedTexts. Animation requests pick an
 * animator by target through GetAnimator and fire a trigger named after the state, but only when
 * that clip exists. SetStatBar turns a stat change into a fill amount and a tween time for the top
 * or bottom bar.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Sybevik
{
    public class BattleActorBehaviour : MonoBehaviour
    {
        #region Fields
        [SerializeField] private Animator m_actorAnimator;
        [SerializeField] private Animator m_textAnimator;
        [SerializeField] private List<ActorUIText> m_animatedTexts;
        private Dictionary<string, TextMeshProUGUI> m_animatedTextsDic;
        [SerializeField] private Color m_selectedOverlayColor;
        [SerializeField] private Color m_unselectedOverlayColor;
        [SerializeField] private ActorStatsUI m_statsUI;
        #endregion

        #region Properties
        public Animator ActorAnimator
        {
            get
            {
                return m_actorAnimator;
            }
        }

        public Animator TextAnimator
        {
            get
            {
                return m_textAnimator;
            }
        }
        #endregion

        public List<BattlePartIdBehaviour> Parts;

        #region Implementation
        // Use this for initialization
        public void Initialize()
        {
            m_animatedTextsDic = new Dictionary<string, TextMeshProUGUI>();

            foreach (var animText in m_animatedTexts)
            {
                // Dictionary.Add throws on a repeated AnimationState, so each entry needs a
                // distinct state.
                m_animatedTextsDic.Add(animText.AnimationState, animText.Text);
            }
        }

        public void SetAnimatedText(string targetState, string text)
        {
            // Unknown states are ignored and leave every label unchanged.
            if (m_animatedTextsDic.ContainsKey(targetState))
            {
                m_animatedTextsDic[targetState].text = text;
            }
        }

        public BattlePartIdBehaviour GetActorPartBehaviour(EActorPartIdentifier partID)
        {
            // Returns the first part with the given identifier, or null.
            return Parts.Find(x => x.PartIdentifier.Equals(partID));
        }

        public Animator GetAnimator(EBattleAnimationTarget mode)
        {
            Animator targetAnim = null;

            switch (mode)
            {
                case EBattleAnimationTarget.Actor:
                    targetAnim = m_actorAnimator;
                    break;
                case EBattleAnimationTarget.Text:
                    targetAnim = m_textAnimator;
                    break;
                // The Ability target maps to no animator and yields null, so PlayAnimation does
                // nothing for it.
                case EBattleAnimationTarget.Ability:
                    break;
            }

            return targetAnim;
        }
        #endregion

        public void PlayAnimation(EBattleAnimationTarget mode, string stateName)
        {
            Animator targetAnim = GetAnimator(mode);

            bool clipExist = targetAnim != null ? targetAnim.ClipExist(stateName) : false;

            if (targetAnim != null && clipExist)
            {
                targetAnim.SetTrigger(stateName);
            }
        }

        /// <summary>
        /// Expects the Actor or Text target, the only ones GetAnimator maps to an animator.
        /// </summary>
        public float GetClipDuration(EBattleAnimationTarget mode, string stateName)
        {
            Animator anim = GetAnimator(mode);

            return anim.GetClipDuration(stateName);
        }

        /// <summary>
        /// Expects a positive totalValue. Tween time scales with the share of the bar that changes,
        /// up to 0.8 seconds for a full bar, or 0 when ignoreInterpolationTime is set. For total
        /// 100, previous 80 and new 50, the change is 30, the time is 0.8 x 0.3 = 0.24 s, and the
        /// fill is (80 - 30) / 100 = 0.5. Both branches end at newStatValue / totalValue.
        /// </summary>
        public void SetStatBar(ActorStatsUI.EStatBarTarget target, int totalValue, int previousStatValue, int newStatValue, bool ignoreInterpolationTime = false)
        {
            float maxStatusBarTime = 0.8f;
            int updatedValue = Mathf.Abs(newStatValue - previousStatValue);
            float relativeTimePercent = (float)updatedValue / totalValue;
            float relativeStatusBarTime = ignoreInterpolationTime ? 0 : maxStatusBarTime * relativeTimePercent;

            float targetStatFillAmount = 0f;

            if (previousStatValue > newStatValue)
            {
                targetStatFillAmount = (float)(previousStatValue - updatedValue) / totalValue;
            }
            else
            {
                targetStatFillAmount = (float)(previousStatValue + updatedValue) / totalValue;
            }

            // Any target other than Top or Bottom leaves the UI untouched.
            if (target == ActorStatsUI.EStatBarTarget.Top)
            {
                m_statsUI.SetTopStatBar(targetStatFillAmount, relativeStatusBarTime);
                m_statsUI.SetTopStatValue(newStatValue);
            }
            else if (target == ActorStatsUI.EStatBarTarget.Bottom)
            {
                m_statsUI.SetBottomStatBar(targetStatFillAmount, relativeStatusBarTime);
                m_statsUI.SetBottomStatValue(newStatValue);
            }
        }
    }
}
