using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one quest as a list entry or a description: name, icon and the current step's description.
/// </summary>
public class UIQuestItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_nameText;
    [SerializeField] private Image m_icon;
    [SerializeField] private TextMeshProUGUI m_stepDescriptionText;

    /// <summary>
    /// The quest must have at least one step, since the current step is read from its list.
    /// </summary>
    public void SetQuest(QuestData quest)
    {
        m_nameText.text = quest.Name;
        m_icon.sprite = quest.QuestIcon;
        m_stepDescriptionText.text = quest.GetCurrentStep().StepDescription;
    }
}
