/*
 * Gives read-only access to an inspector-assigned RectTransform for items and a ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemContainerUIPanel : MonoBehaviour
{
	public RectTransform ItemContainer
	{
		get
		{
			return this.m_itemContainer;
		}
	}

	public ScrollRect ScrollRect
	{
		get
		{
			return this.m_scrollRect;
		}
	}

	[SerializeField]
	private RectTransform m_itemContainer;

	[SerializeField]
	private ScrollRect m_scrollRect;
}
