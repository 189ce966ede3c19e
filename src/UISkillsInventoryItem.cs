using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one ability (icon, name, description, morale cost) as a list entry or a description
/// panel; every field is optional and skipped when unassigned.
/// </summary>
public class UISkillsInventoryItem : MonoBehaviour
{
    [SerializeField] private Image m_icon;
    [SerializeField] private TextMeshProUGUI m_nameText;
    [SerializeField] private TextMeshProUGUI m_descriptionText;
    [SerializeField] private TextMeshProUGUI m_moraleCostText;

    public void SetSkill(AbilityEffectData ability)
    {
        if (m_icon)
        {
            m_icon.sprite = ability.AbilityIcon;
        }

        if (m_nameText)
        {
            m_nameText.text = ability.Name;
        }

        if (m_descriptionText)
        {
            m_descriptionText.text = ability.Description;
        }

        if (m_moraleCostText)
        {
            m_moraleCostText.text = ability.MoraleRequirement.ToString();
        }
    }
}
