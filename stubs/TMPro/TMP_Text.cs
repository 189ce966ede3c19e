// Stand-in for TMPro (TextMesh Pro): text components that keep their text and visible-character limit, and count characters the way the typewriter needs.
using System.Text.RegularExpressions;

namespace TMPro
{
    public class TMP_TextInfo
    {
        /// <summary>
        /// Characters of the text once rich-text tags are removed.
        /// </summary>
        public int characterCount;
    }

    /// <summary>
    /// Base of the TextMesh Pro texts. textInfo is up to date whenever it is read, as after a mesh
    /// update.
    /// </summary>
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        private static readonly Regex s_tag = new Regex(@"<\/?[A-Za-z#][^<>]*>");

        private readonly TMP_TextInfo m_textInfo = new TMP_TextInfo();
        private string m_text = string.Empty;
        private int m_maxVisibleCharacters = 99999;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { m_maxVisibleCharacters = value; }
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                ForceMeshUpdate();
                return m_textInfo;
            }
        }

        public virtual void ForceMeshUpdate()
        {
            m_textInfo.characterCount = s_tag.Replace(m_text, string.Empty).Length;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
