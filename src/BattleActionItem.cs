/*
 * One action button, made of an ID, a container shown or hidden as a whole, and paired active and
 * inactive images and labels that swap on highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

[Serializable]
public class BattleActionItem
{
    [SerializeField]
    private string m_id;
    [SerializeField]
    private GameObject m_container;
    [SerializeField]
    private Image m_actionActive;
    [SerializeField]
    private Image m_actionInactive;
    [SerializeField]
    private TextMeshProUGUI m_actionTextActive;
    [SerializeField]
    private TextMeshProUGUI m_actionTextInactive;

    /// <summary>
    /// Not serialized, so every item starts enabled at runtime; here it drives no visuals.
    /// </summary>
    private bool m_enabled = true;

    public string ID => m_id;
    public bool Enabled => m_enabled;

    public void SetActive(bool active)
    {
        m_actionActive.gameObject.SetActive(active);
        m_actionInactive.gameObject.SetActive(!active);
    }

    public void SetVisible(bool visible)
    {
        m_container.SetActive(visible);
    }

    public void SetEnabled(bool enabled)
    {
        m_enabled = enabled;
    }

    public void SetActionText(string actionText)
    {
        // Both labels get the same text, and a missing label is skipped.
        if(m_actionTextActive != null)
            m_actionTextActive.text = actionText;
        if(m_actionTextInactive != null)
            m_actionTextInactive.text = actionText;
    }
}
