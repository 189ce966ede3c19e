using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icon and quantity label on a battle-menu entry, e.g. an item's icon with "1/5".
/// </summary>
public class BattleUIContainerQuantity : MonoBehaviour
{
    [SerializeField]
    private Image m_icon;

    [SerializeField]
    private TextMeshProUGUI m_quantity;

    public void Initialize(Sprite icon, string quantityText)
    {
        m_icon.sprite = icon;
        m_quantity.text = quantityText;
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
