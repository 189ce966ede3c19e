/*
 * Serializable set of inspector references for one message box: its root object, title and content
 * text, icon, portrait holder, next arrow and background, tagged with a horizontal position.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TextMessageContainer
{
	/// <summary>
	/// TextMessagePanel selects the active box by this value; when two boxes share a position, the
	/// first one in its list wins.
	/// </summary>
	public EMsgHorizontalPosition MessagePosition
	{
		get
		{
			return this.m_messagePosition;
		}
	}

	public GameObject ContainerGO
	{
		get
		{
			return this.m_containerGO;
		}
	}

	public TextMeshProUGUI Title
	{
		get
		{
			return this.m_title;
		}
	}

	public Image EncodedContentIcon
	{
		get
		{
			return this.m_encodedContentIcon;
		}
	}

	public TextMeshProUGUI Content
	{
		get
		{
			return this.m_content;
		}
	}

	public RectTransform PortraitContainer
	{
		get
		{
			return this.m_portraitContainer;
		}
	}

	public GameObject NextArrow
	{
		get
		{
			return this.m_nextArrow;
		}
	}

	public Image Background
	{
		get
		{
			return this.m_background;
		}
	}

	[SerializeField]
	private EMsgHorizontalPosition m_messagePosition;

	[SerializeField]
	private GameObject m_containerGO;

	[SerializeField]
	private TextMeshProUGUI m_title;

	[SerializeField]
	private Image m_encodedContentIcon;

	[SerializeField]
	private TextMeshProUGUI m_content;

	[SerializeField]
	private RectTransform m_portraitContainer;

	[SerializeField]
	private GameObject m_nextArrow;

	[SerializeField]
	private Image m_background;
}
