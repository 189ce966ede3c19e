/*
 * Holds the name and value texts for one stat; SetStat writes both, and the properties expose the
 * text components for direct changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISingleActorStat : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_statName;
    [SerializeField] private TextMeshProUGUI m_statValue;

    public TextMeshProUGUI StatName => m_statName;

    public TextMeshProUGUI StatValue => m_statValue;

    public void SetStat(string statName, string statValue)
    {
        m_statName.text = statName;
        m_statValue.text = statValue;
    }
}
