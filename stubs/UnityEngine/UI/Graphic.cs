// Stand-in for UnityEngine.UI.Graphic, Image and ScrollRect (Unity UI): they keep the values the code sets; nothing is drawn or scrolled.
namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the UI's drawn elements (images, texts).
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        private Color m_color = Color.white;
        private Material m_material;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public virtual Material material
        {
            get { return m_material; }
            set { m_material = value; }
        }
    }

    public class Image : Graphic
    {
        private float m_fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>
        /// Clamped to 0..1, as in Unity.
        /// </summary>
        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp(value, 0f, 1f); }
        }
    }

    /// <summary>
    /// Keeps its content, viewport and normalized scroll position (0..1 on each axis, 1 at the top).
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        private Vector2 m_normalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get; set; }

        public float horizontalNormalizedPosition
        {
            get { return m_normalizedPosition.x; }
            set { m_normalizedPosition = new Vector2(value, m_normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_normalizedPosition.y; }
            set { m_normalizedPosition = new Vector2(m_normalizedPosition.x, value); }
        }
    }
}
