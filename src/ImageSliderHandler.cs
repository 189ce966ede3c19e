using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image-based slider, e.g. a volume bar in the settings.
/// </summary>
public class ImageSliderHandler : MonoBehaviour
{
    [SerializeField] private Image m_fillImage;
    [SerializeField] private TextMeshProUGUI m_valueText;

    /// <summary>
    /// The value is already a fraction (0 to 1) and becomes the fill as it is; maxValue only turns
    /// it back into the slider's units for the label, e.g. 0.5 of 60 shows "30".
    /// </summary>
    public void SetFillValue(float value, float maxValue)
    {
        m_fillImage.fillAmount = Mathf.Clamp01(value);
        m_valueText.text = Mathf.RoundToInt(value * maxValue).ToString();
    }
}
