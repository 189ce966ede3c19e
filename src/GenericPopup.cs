/*
 * Fills a popup's title and description and plays its animation; each reference is optional and
 * skipped when unassigned.
 */
using UnityEngine;

public class GenericPopup : MonoBehaviour
{
    [SerializeField] private TMPro.TextMeshProUGUI m_titleText;
    [SerializeField] private TMPro.TextMeshProUGUI m_descriptionText;
    [SerializeField] private Animation m_animation;

    public void ShowPopup(string title, string description)
    {
        if (m_titleText)
        {
            m_titleText.text = title;
        }

        if (m_descriptionText)
        {
            m_descriptionText.text = description;
        }

        if (m_animation)
        {
            m_animation.Play();
        }
    }
}
