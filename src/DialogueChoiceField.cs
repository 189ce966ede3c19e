using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One answer row of a choice dialogue: label, highlight image and the option key it answers with.
/// ChoiceMessagePanel spawns one per option; DialogueView colours and highlights it.
/// </summary>
public class DialogueChoiceField : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_text;

    [SerializeField]
    private Image m_highlightImage;

    /// <summary>
    /// When true the row takes DialogueView's default colour; otherwise it keeps m_defaultOptionColor.
    /// </summary>
    [SerializeField]
    private bool m_useParentViewOptionsColors = true;

    [SerializeField]
    private Color m_defaultOptionColor = Color.white;

    private int m_index;
    private string m_key;

    public TextMeshProUGUI Text { get { return m_text; } }
    public Image HighlightImage { get { return m_highlightImage; } }
    public bool UseParentViewOptionsColors { get { return m_useParentViewOptionsColors; } }
    public Color DefaultOptionColor { get { return m_defaultOptionColor; } }
    public int Index { get { return m_index; } }
    public string Key { get { return m_key; } }

    /// <summary>
    /// Shows the option's text, translated when the option is marked localized, unhighlighted.
    /// </summary>
    public void Initialize(int index, OptionField option)
    {
        m_index = index;
        m_key = option.Key;
        m_text.text = option.Localized ? option.LocalizedText : option.Text;
        m_highlightImage.gameObject.SetActive(false);
    }
}
