/*
 * Shows two stat bars with numeric labels, the top and bottom slots of an actor's panel. Each bar
 * either jumps to a new fill or tweens there with DOTween over a given time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using DG.Tweening.Core;

public class ActorStatsUI : MonoBehaviour
{
    public enum EStatBarTarget { Top, Bottom }

    [SerializeField]
    private TextMeshProUGUI m_topStatValue;
    [SerializeField]
    private TextMeshProUGUI m_bottomStatValue;
    [SerializeField]
    private Image m_topStatBar;
    [SerializeField]
    private Image m_bottomStatBar;

    public void SetTopStatBar(float fillAmount, float updateTime)
    {
        if (updateTime > 0f)
        {
            // Tweens from the bar's current fill to the target over updateTime seconds; a zero or
            // negative time sets the fill at once instead.
            DOTween.To(x => m_topStatBar.fillAmount = x, m_topStatBar.fillAmount, fillAmount.CapNumber(0f, 1f), updateTime);
        }
        else
        {
            m_topStatBar.fillAmount = fillAmount.CapNumber(0f, 1f);
        }
    }

    public void SetTopStatValue(int value)
    {
        // Negative values display as 0, e.g. -5 shows "0".
        m_topStatValue.text = Mathf.Max(0, value).ToString();
    }

    public void SetBottomStatBar(float fillAmount, float updateTime)
    {
        if (updateTime > 0f)
        {
            DOTween.To(x => m_bottomStatBar.fillAmount = x, m_bottomStatBar.fillAmount, fillAmount.CapNumber(0f, 1f), updateTime);
        }
        else
        {
            m_bottomStatBar.fillAmount = fillAmount.CapNumber(0f, 1f);
        }
    }

    public void SetBottomStatValue(int value)
    {
        m_bottomStatValue.text = Mathf.Max(0, value).ToString();
    }
}
