using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quest-menu row for one city with how much of its quests is done; every field is optional.
/// </summary>
public class UIQuestLocationItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_locationNameText;
    [SerializeField] private TextMeshProUGUI m_percentageText;
    [SerializeField] private Image m_percentageFill;

    public void ShowLocationInfo(string locationName, int percentageComplete)
    {
        if (m_locationNameText)
        {
            m_locationNameText.text = locationName;
        }

        if (m_percentageText)
        {
            m_percentageText.text = percentageComplete + "%";
        }

        if (m_percentageFill)
        {
            m_percentageFill.fillAmount = percentageComplete / 100f;
        }
    }
}
