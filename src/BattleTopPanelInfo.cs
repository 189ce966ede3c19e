/*
 * Fills the top info panel with the name and description of an item or skill. Items hide the
 * requirement box, while skills show it with their morale requirement. The setters are public, so
 * callers can also update single fields without touching the requirement box's visibility.
 */
using TMPro;
using UnityEngine;

public class BattleTopPanelInfo : MonoBehaviour
{
    #region ATTRIBUTES

    [Header("Prefabs")]
    [SerializeField] TextMeshProUGUI m_elementName;
    [SerializeField] TextMeshProUGUI m_elementDescription;
    [SerializeField] GameObject m_requirementsContainer;
    [SerializeField] TextMeshProUGUI m_requirementDescription;

    #endregion

    public void ShowItemInfo(Item item)
    {
        SetElementName(item.Data.Name);
        SetElementDescription(item.Data.Description);
        m_requirementsContainer.gameObject.SetActive(false);
    }

    public void ShowSkillInfo(AbilityEffectData ability)
    {
        SetElementName(ability.Name);
        SetElementDescription(ability.Description);
        // The requirement text is written before the box is activated, so its old text is never
        // shown.
        SetRequirementDescription(ability.MoraleRequirement);
        m_requirementsContainer.gameObject.SetActive(true);
    }

    public void SetElementName(string name)
    {
        m_elementName.text = name;
    }

    public void SetElementDescription(string description)
    {
        m_elementDescription.text = description;
    }

    public void SetRequirementDescription(int moraleCost)
    {
        // Formats the cost as plain text, e.g. 15 becomes "15 Morale".
        m_requirementDescription.text = moraleCost + " Morale";
    }
}
