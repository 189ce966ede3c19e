/*
 * Fills an actor stat panel. Name and avatar come from ActorData. A live Actor also gives HP,
 * morale, attack, agility, defense and luck, fill bars and an active-party marker. The ActorData
 * overload fills only name and icon, so the other fields keep whatever they showed before. Each UI
 * reference is optional and skipped when unassigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UINavElement))]
public class UIActorStatsHandler : MonoBehaviour
{
    [SerializeField] private Image m_actorIcon;
    [SerializeField] private TextMeshProUGUI m_actorNameText;
    [SerializeField] private TextMeshProUGUI m_hpText;
    [SerializeField] private TextMeshProUGUI m_maxHpText;
    [SerializeField] private TextMeshProUGUI m_moraleText;
    [SerializeField] private TextMeshProUGUI m_maxMoraleText;
    [SerializeField] private TextMeshProUGUI m_moralePercentText;
    [SerializeField] private TextMeshProUGUI m_attackStat;
    [SerializeField] private TextMeshProUGUI m_agiStat;
    [SerializeField] private TextMeshProUGUI m_defStat;
    [SerializeField] private TextMeshProUGUI m_lukStat;
    [SerializeField] private Image m_hpSlider;
    [SerializeField] private Image m_moraleSlider;
    [SerializeField] private GameObject m_partyActiveObj;

    public void SetButtonInfo(Actor actor)
    {
        RefreshStats(actor);
    }

    public void SetButtonInfo(ActorData actorData)
    {
        RefreshActorDataStats(actorData);
    }

    public void RefreshStats(Actor actor )
    {
        // Name and icon come from the actor's ConcreteData, the same path the ActorData overload
        // uses.
        RefreshActorDataStats(actor.ConcreteData);
        
        var hp = actor.PersistentStats.CurrentHP;
        var maxHp = actor.PersistentStats.GetMaxHP();
        var morale = actor.PersistentStats.CurrentMorale;
        var maxMorale = actor.PersistentStats.GetMaxMorale();

        if (m_hpText)
        {
            m_hpText.text = hp.ToString();
        }

        if (m_maxHpText)
        {
            m_maxHpText.text = maxHp.ToString();
        }

        if (m_hpSlider)
        {
            // The float cast makes this a fractional fill amount, so 30 of 120 HP gives 0.25.
            m_hpSlider.fillAmount = (float) hp / maxHp;
        }

        if (m_moraleText)
        {
            m_moraleText.text = morale.ToString();
        }

        if (m_maxMoraleText)
        {
            m_maxMoraleText.text = maxMorale.ToString();
        }

        if (m_moraleSlider)
        {
            m_moraleSlider.fillAmount = (float) morale / maxMorale;
        }

        if (m_moralePercentText)
        {
            // The percentage is truncated, not rounded: 2 of 3 morale gives 66.67 and shows as 66.
            var moralePercent = (float) morale / maxMorale;
            moralePercent *= 100f;
            m_moralePercentText.text = ((int) moralePercent).ToString();
        }

        if (m_attackStat)
        {
            m_attackStat.text = actor.PersistentStats.CurrentAttack.ToString();
        }

        if (m_agiStat)
        {
            m_agiStat.text = actor.PersistentStats.CurrentAgility.ToString();
        }

        if (m_defStat)
        {
            m_defStat.text = actor.PersistentStats.CurrentDefense.ToString();
        }

        if (m_lukStat)
        {
            m_lukStat.text = actor.PersistentStats.CurrentLuck.ToString();
        }
        
        if (m_partyActiveObj)
        {
            // The marker shows whether the actor counts as active in the current party.
            m_partyActiveObj.SetActive(GameUtils.PartyMembers.IsActorActive(actor.ID));
        }
    }

    private void RefreshActorDataStats(ActorData actorData)
    {
        if (m_actorIcon)
        {
            m_actorIcon.sprite = actorData.Avatar;
        }

        if (m_actorNameText)
        {
            m_actorNameText.text = actorData.Name;
        }
    }
}
