using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one quest as a list entry or a description: name, icon, the current step's description
/// and location, and whether it is done. Every field is optional and skipped when unassigned.
/// </summary>
public class UIQuestItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_nameText;
    [SerializeField] private Image m_icon;
    [SerializeField] private TextMeshProUGUI m_stepDescriptionText;
    [SerializeField] private TextMeshProUGUI m_stepLocationText;
    [SerializeField] private GameObject m_completedMark;

    /// <summary>
    /// The quest must have at least one step, since the current step is read from its list.
    /// </summary>
    public void SetQuest(QuestData quest)
    {
        QuestStep step = quest.GetCurrentStep();

        if (m_nameText)
        {
            m_nameText.text = quest.Name;
        }

        if (m_icon)
        {
            m_icon.sprite = quest.QuestIcon;
        }

        if (m_stepDescriptionText)
        {
            m_stepDescriptionText.text = step.StepDescription;
        }

        if (m_stepLocationText)
        {
            m_stepLocationText.text = step.StepLocation != null ? step.StepLocation.LocationName : string.Empty;
        }

        if (m_completedMark)
        {
            m_completedMark.SetActive(quest.IsQuestCompleted());
        }
    }
}
