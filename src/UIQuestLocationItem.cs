using TMPro;
using UnityEngine;

/// <summary>
/// Quest-menu row for one city with how much of its quests is done.
/// </summary>
public class UIQuestLocationItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_locationNameText;
    [SerializeField] private TextMeshProUGUI m_percentageText;

    public void ShowLocationInfo(string locationName, int percentageComplete)
    {
        m_locationNameText.text = locationName;
        m_percentageText.text = percentageComplete + "%";
    }
}
