/*
 * Holds a world rectangle set in the inspector, draws it in the editor as a green wire box, and
 * tests whether a world point lies inside it.
 */
using UnityEngine;

public class CameraBoundings : MonoBehaviour
{
    [SerializeField]
    private Rect m_rect;

    public Rect Rect { get { return m_rect; } }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(0f, 1f, 0f, 1f);
        // The box is centred at the rect position plus half its size. For example, rect (2,3,10,4)
        // gives centre (7,5,2) and size (10,4,1).
        Gizmos.DrawWireCube(new Vector3(m_rect.position.x, m_rect.position.y, 1) + new Vector3(m_rect.size.x / 2, m_rect.size.y / 2, 1), new Vector3(m_rect.size.x, m_rect.size.y, 1));
    }

    public bool IsInsideOfBounds(Vector2 worldPosition)
    {
        return m_rect.Contains(worldPosition);
    }
}
