/*
 * Holds the battle panel for one ally: portrait, status icon, glow, selection arrow, stat bars and
 * action row. Initialize stores the actor's ID and its HP and morale totals, and builds the
 * state-to-text map. SetPortrait attaches the animated portrait, and both calls must run before
 * animations or portrait texts are used. Animation requests are routed by target to the portrait,
 * the text animator or the ability animator. SetStatBar turns a stat change into a fill fraction
 * and a tween time for ActorStatsUI.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI for Ally characters
/// </summary>
public class ActorUI : MonoBehaviour
{
    private string m_actorId;
    
    [SerializeField]
    private Image m_charItemGlow;

    /// <summary>
    /// Not serialized and set only through SetPortrait, so Actor animations need that call first.
    /// </summary>
    private AnimatedPortrait m_portrait;
    [SerializeField]
    private GameObject m_portraitContainer;

    [SerializeField]
    private Image m_statusIcon;

    [SerializeField]
    private ActorStatsUI m_statsUI;

    [SerializeField]
    private ActorActionsUI m_actionsContainer;

    [SerializeField]
    private List<ActorUIText> m_animatedTexts;
    /// <summary>
    /// Built in Initialize from m_animatedTexts, keyed by animation state name.
    /// </summary>
    private Dictionary<string, TextMeshProUGUI> m_animatedTextsDic;

    [SerializeField]
    private Image m_selectionArrow;

    private int m_totalHP;
    private int m_totalMorale;

    private bool m_initialized;

    [SerializeField]
    private Animator m_textAnimator;

    [SerializeField]
    private Animator m_abilityAnimator;

    public AnimatedPortrait Portrait => m_portrait;
    public int TotalHP => m_totalHP;
    public int TotalMorale => m_totalMorale;
    public string ActorID => m_actorId;
    public ActorStatsUI StatsUI => m_statsUI;
    public ActorActionsUI ActionsContainer => m_actionsContainer;
    public bool Initialized => m_initialized;
    public Animator TextAnimator => m_textAnimator;
    public Animator AbilityAnimator => m_abilityAnimator;

    public void Initialize(string characterId, int totalHP, int totalMorale, Sprite statusIcon)
    {
        // Dictionary.Add throws on a repeated AnimationState, so each entry in m_animatedTexts
        // needs a distinct state name.
        m_animatedTextsDic = new Dictionary<string, TextMeshProUGUI>();
        foreach (var anim in m_animatedTexts)
        {
            m_animatedTextsDic.Add(anim.AnimationState, anim.Text);
        }

        m_initialized = true;
        m_actorId = characterId;
        m_totalHP = totalHP;
        m_totalMorale = totalMorale;

        m_selectionArrow.gameObject.SetActive(false);
        m_actionsContainer.SetAllActionsVisible(true);

        SetStatusIcon(statusIcon);
    }

    public void PlayAnimation(EBattleAnimationTarget target, string stateName)
    {
        switch (target)
        {
            case EBattleAnimationTarget.Actor:
                m_portrait.PlayAnimation(stateName);
                break;
            case EBattleAnimationTarget.Text:
                // Triggers are set only for states that ClipExist reports, so unknown names are
                // skipped quietly.
                if (m_textAnimator.ClipExist(stateName))
                    m_textAnimator.SetTrigger(stateName);
                break;
            case EBattleAnimationTarget.Ability:
                if (m_abilityAnimator.ClipExist(stateName))
                    m_abilityAnimator.SetTrigger(stateName);
                break;
        }
    }

    public float GetAnimationDuration(EBattleAnimationTarget target, string stateName)
    {
        switch (target)
        {
            case EBattleAnimationTarget.Actor:
                return m_portrait.GetClipDuration(stateName);
            case EBattleAnimationTarget.Text:
                return m_textAnimator.GetClipDuration(stateName);
            case EBattleAnimationTarget.Ability:
                return m_abilityAnimator.GetClipDuration(stateName);
            default:
                // None and any other target have no clip, so they add no time.
                return 0f;
        }
    }

    public void SetAsInactive()
    {
        // Only clears the flag; the panel's objects and portrait are left untouched.
        m_initialized = false;
    }

    public void SetActionsContainerVisible(bool visible)
    {
        m_actionsContainer.gameObject.SetActive(visible);
    }

    public void SetPortrait(AnimatedPortrait portrait)
    {
        m_portrait = portrait;
        m_portrait.Initialize(m_portraitContainer.transform);
    }

    public void DestroyPortrait()
    {
        if (m_portrait != null)
            Destroy(m_portrait);
    }

    public void SetStatusIcon(Sprite statusIcon)
    {
        if (statusIcon != null)
        {
            m_statusIcon.sprite = statusIcon;
            m_statusIcon.gameObject.SetActive(true);
        }
        else
        {
            m_statusIcon.gameObject.SetActive(false);
        }
    }

    public void SetGlowVisible(bool visible)
    {
        m_charItemGlow.gameObject.SetActive(visible);
    }

    public void SetPortraitText(string targetState, string text)
    {
        // Unknown states are ignored; the map is still null before Initialize runs.
        if (m_animatedTextsDic.ContainsKey(targetState))
            m_animatedTextsDic[targetState].text = text;
    }

    public void SetSelectionArrowVisible(bool visible)
    {
        m_selectionArrow.gameObject.SetActive(visible);
    }

    public void SetStatBar(ActorStatsUI.EStatBarTarget target, int previousStatValue, int newStatValue, bool ignoreInterpolationTime = false)
    {
        float updateTime = 0.8f;
        // Top pairs with total HP and Bottom with total morale.
        float statTotalAmount = (target == ActorStatsUI.EStatBarTarget.Top ? m_totalHP : (target == ActorStatsUI.EStatBarTarget.Bottom ? m_totalMorale : 0));
        int oldNewDifference = Mathf.Abs(newStatValue - previousStatValue);
        float statChange = oldNewDifference / statTotalAmount;
        // Tween time scales with the share of the bar that changes. Example: total 100, previous
        // 80, new 50 gives a difference of 30, a change of 0.3 and 0.8 × 0.3 = 0.24 seconds. The
        // end fill is 50 / 100 = 0.5.
        float animationTime = ignoreInterpolationTime ? 0f : (updateTime * statChange);
        float nativeEndFillAmount = 0f;
        // Both branches come to newStatValue divided by the total, and this is a float division
        // because the total is a float.
        if (previousStatValue > newStatValue)
            nativeEndFillAmount = (previousStatValue - oldNewDifference) / statTotalAmount;
        else
            nativeEndFillAmount = (previousStatValue + oldNewDifference) / statTotalAmount;
        
        if (target == ActorStatsUI.EStatBarTarget.Top)
        {
            m_statsUI.SetTopStatBar(nativeEndFillAmount, animationTime);
            m_statsUI.SetTopStatValue(newStatValue);
        }
        else if (target == ActorStatsUI.EStatBarTarget.Bottom)
        {
            m_statsUI.SetBottomStatBar(nativeEndFillAmount, animationTime);
            m_statsUI.SetBottomStatValue(newStatValue);
        }
    }

    public void SetIconSibling()
    {
        // Moving the icon to the last sibling draws it above the other children of its parent in
        // the UI.
        m_statusIcon.transform.SetAsLastSibling();
    }
}
