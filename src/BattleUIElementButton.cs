/*
 * Holds references to a battle menu button's visuals and fills the label, icon and ID from
 * InitializeItem; the two quantity sub-containers are exposed for callers to fill, and their
 * parent can be shown or hidden as a group.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

/// <summary>
/// Container for the button main visual elements and its child containers.
/// </summary>
public class BattleUIElementButton : MonoBehaviour
{
    /// <summary>
    /// Not serialized, so it stays null until InitializeItem runs and is not kept in the prefab.
    /// </summary>
    private string                      m_id                    = null;
    [SerializeField]
    private Image                       m_backgroundImage       = null;
    [SerializeField]
    private TextMeshProUGUI             m_name                  = null;
    [SerializeField]
    private Image                       m_mainIcon              = null;
    [SerializeField]
    private GameObject                  m_quantitiesContainer   = null;
    [SerializeField]
    private BattleUIContainerQuantity   m_quantity1             = null;
    [SerializeField]
    private BattleUIContainerQuantity   m_quantity2             = null;

    public string                       ID                      { get { return m_id;} }
    public BattleUIContainerQuantity    Quantity1               { get { return m_quantity1;} }
    public BattleUIContainerQuantity    Quantity2               { get { return m_quantity2;} }

    /// <summary>
    /// Initialize the button main visual elements
    /// </summary>
    public void InitializeItem (string itemID, string name, Sprite mainIcon)
    {
        m_id            = itemID;
        m_name.text     = name;
        m_mainIcon.sprite = mainIcon;
    }

    /// <summary>
    /// Toggles the parent object, which hides both quantity containers together regardless of their
    /// own active state.
    /// </summary>
    public void SetQuantitiesContainerVisible(bool visible)
    {
        m_quantitiesContainer.SetActive(visible);
    }
}
