/*
 * Switches an Image's sprite between available and not-available target art; the Image is fetched
 * from this object in Awake, so SetTargetAvailable works only after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITargetWidget : MonoBehaviour
{
    [SerializeField] private Sprite m_targetNotAvailable;
    [SerializeField] private Sprite m_targetAvailable;
    
    private Image m_image;

    private void Awake()
    {
        m_image = GetComponent<Image>();
    }

    public void SetTargetAvailable(bool available)
    {
        if (!available)
        {
            m_image.sprite = m_targetNotAvailable;
            return;
        }
        
        m_image.sprite = m_targetAvailable;
    }
}
