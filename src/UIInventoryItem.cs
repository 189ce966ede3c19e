using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one Item (icon, name, description, amount owned) as a list row or a description panel;
/// every field is optional and skipped when unassigned.
/// </summary>
public class UIInventoryItem : MonoBehaviour
{
    [SerializeField] private Image m_icon;
    [SerializeField] private TextMeshProUGUI m_nameText;
    [SerializeField] private TextMeshProUGUI m_descriptionText;
    [SerializeField] private TextMeshProUGUI m_quantityText;

    /// <summary>
    /// The amount is the total of every stack with the item's data, as the lists show one row per
    /// data ID.
    /// </summary>
    public void SetItem(Item item)
    {
        if (m_icon)
        {
            m_icon.sprite = item.Data.MainIcon;
            m_icon.enabled = true;
        }

        SetTexts(item.Data.Name, item.Data.Description, "x" + GameUtils.Inventory.GetAmount(item.Data));
    }

    public void ClearDescription()
    {
        if (m_icon)
        {
            m_icon.enabled = false;
        }

        SetTexts(string.Empty, string.Empty, string.Empty);
    }

    protected void SetTexts(string itemName, string description, string quantity)
    {
        if (m_nameText)
        {
            m_nameText.text = itemName;
        }

        if (m_descriptionText)
        {
            m_descriptionText.text = description;
        }

        if (m_quantityText)
        {
            m_quantityText.text = quantity;
        }
    }
}
