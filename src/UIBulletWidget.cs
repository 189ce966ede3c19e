/*
 * Switches an Image's sprite between available and not-available bullet art; the Image is fetched
 * from this object in Awake, so SetBulletAvailable works only after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBulletWidget : MonoBehaviour
{
    [SerializeField] private Sprite m_bulletNotAvailable;
    [SerializeField] private Sprite m_bulletAvailable;
    
    private Image m_image;

    private void Awake()
    {
        m_image = GetComponent<Image>();
    }

    public void SetBulletAvailable(bool available)
    {
        if (!available)
        {
            m_image.sprite = m_bulletNotAvailable;
            return;
        }
        
        m_image.sprite = m_bulletAvailable;
    }
}
