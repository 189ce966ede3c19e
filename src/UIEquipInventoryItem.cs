using TMPro;
using UnityEngine;

/// <summary>
/// An equipment slot or a list entry of equippable items: shows the item and its main stat, or an
/// empty slot for null, and can preview the change of that stat against the item worn now.
/// </summary>
public class UIEquipInventoryItem : UIInventoryItem
{
    [SerializeField] private TextMeshProUGUI m_mainStatText;
    [SerializeField] private GameObject m_statDifference;
    [SerializeField] private TextMeshProUGUI m_statDifferenceText;

    private Item m_item;

    public void SetEquipItem(Item item)
    {
        m_item = item;
        if (item == null)
        {
            ClearDescription();
            SetTexts("Empty".GetLocalizedFieldOrDefault("empty-equip-slot"), string.Empty, string.Empty);
            SetMainStatText(string.Empty);
            return;
        }

        SetItem(item);
        ItemStatModifier mainStat = GetMainStat(item);
        SetMainStatText(mainStat != null ? mainStat.StatDisplayNameUI + " " + mainStat.Quantity : string.Empty);
    }

    /// <summary>
    /// Compares this entry's main stat with the same stat on the worn item; an empty slot counts
    /// as 0, e.g. a +5 attack sword over a +2 one shows "+3".
    /// </summary>
    public void ShowStatDifference(Item item)
    {
        ItemStatModifier mainStat = GetMainStat(m_item);
        if (mainStat == null || m_statDifference == null)
        {
            return;
        }

        ItemStatModifier wornStat = item != null ? item.Data.GetStatModifier(mainStat.StatID) : null;
        int difference = mainStat.Quantity - (wornStat != null ? wornStat.Quantity : 0);
        if (m_statDifferenceText)
        {
            m_statDifferenceText.text = mainStat.StatDisplayNameUI + " " + (difference >= 0 ? "+" : string.Empty) + difference;
        }

        m_statDifference.SetActive(true);
    }

    public void HideStatDifference()
    {
        if (m_statDifference)
        {
            m_statDifference.SetActive(false);
        }
    }

    /// <summary>
    /// Items without modifiers have no main stat (GetMainStatModifier would throw on them).
    /// </summary>
    private ItemStatModifier GetMainStat(Item item)
    {
        if (item == null || item.Data.ItemStatModifiers.Count < 1)
        {
            return null;
        }

        return item.GetMainStatModifier();
    }

    private void SetMainStatText(string text)
    {
        if (m_mainStatText)
        {
            m_mainStatText.text = text;
        }
    }
}
