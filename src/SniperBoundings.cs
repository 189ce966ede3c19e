/*
 * Holds an inspector-set world rectangle, draws it as a green wire box in the editor, and reports
 * whether a world point lies inside it.
 */
using UnityEngine;

public class SniperBoundings : MonoBehaviour
{
	[SerializeField]
	private Rect m_rect;

	public Rect Rect
	{
		get
		{
			return m_rect;
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = new Color(0f, 1f, 0f, 1f);
		Gizmos.DrawWireCube(new Vector3(m_rect.position.x, m_rect.position.y, 1f) + new Vector3(m_rect.size.x / 2f, m_rect.size.y / 2f, 1f), new Vector3(m_rect.size.x, m_rect.size.y, 1f));
	}

	public bool IsInsideOfSniperBounds(Vector2 worldPosition)
	{
		return m_rect.Contains(worldPosition);
	}
}
