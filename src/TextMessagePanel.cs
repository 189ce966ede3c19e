/*
 * Switches between several message boxes by horizontal position and writes text, title, icon,
 * background, arrow and portrait into the one currently active. Every setter goes through
 * m_activeTextContainer, so SetActiveTextContainer has to be called before any of them.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextMessagePanel : MonoBehaviour
{
	public List<TextMessageContainer> TextContainers
	{
		get
		{
			return this.m_textContainers;
		}
	}

	public int TMPContentSize
	{
		get
		{
			int result;
			// Reads the character count TextMeshPro computed at its last mesh generation, or 0
			// when there is no box, text or text info. Call ForceTextMessageMeshUpdate after
			// setting new content to have that content counted.
			if (this.m_activeTextContainer != null && this.m_activeTextContainer.Content != null && this.m_activeTextContainer.Content.textInfo != null)
			{
				result = this.m_activeTextContainer.Content.textInfo.characterCount;
			}
			else
			{
				result = 0;
			}
			return result;
		}
	}

	public void SetActiveTextContainer(EMsgHorizontalPosition position)
	{
		// Boxes at other positions are hidden; the matching box is activated only if it is not
		// already active.
		for (int i = 0; i < this.m_textContainers.Count; i++)
		{
			if (this.m_textContainers[i].MessagePosition != position)
			{
				this.m_textContainers[i].ContainerGO.SetActive(false);
			}
		}
		this.m_activeTextContainer = this.m_textContainers.Find((TextMessageContainer x) => x.MessagePosition.Equals(position));
		if (!this.m_activeTextContainer.ContainerGO.activeSelf)
		{
			this.m_activeTextContainer.ContainerGO.SetActive(true);
		}
	}

	public void SetEncodedContentIcon(Sprite icon)
	{
		this.m_activeTextContainer.EncodedContentIcon.sprite = icon;
	}

	public void SetEncodedContentIconVisible(bool visible)
	{
		this.m_activeTextContainer.EncodedContentIcon.gameObject.SetActive(visible);
	}

	public void SetTextMessageContent(string content)
	{
		this.m_activeTextContainer.Content.text = content;
	}

	public void ForceTextMessageMeshUpdate()
	{
		this.m_activeTextContainer.Content.ForceMeshUpdate();
	}

	public void SetTextMessageMaxVisibleCharacters(int maxVisibleCharacters)
	{
		this.m_activeTextContainer.Content.maxVisibleCharacters = maxVisibleCharacters;
	}

	public void SetTextMessageTitle(string title)
	{
		this.m_activeTextContainer.Title.text = title;
	}

	public void SetTextMessageBackground(Sprite sprite)
	{
		this.m_activeTextContainer.Background.sprite = sprite;
	}

	public void SetArrowVisible(bool visible)
	{
		this.m_activeTextContainer.NextArrow.gameObject.SetActive(visible);
	}

	public void SetTextMessagePortrait(ActorData actorData)
	{
		DialogueView view = MonoSingleton<UIManager>.Instance.GetView<DialogueView>(ViewType.Dialogues);
		// The previous animated portrait is removed before the null check, so passing null clears
		// the portrait.
		view.TryDestroyAnimatedPortrait();
		if (actorData == null)
		{
			return;
		}
		Actor actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(actorData);
		if (actor != null)
		{
			view.InitializeAnimatedPortrait(actor, this.m_activeTextContainer);
		}
	}

	[SerializeField]
	private List<TextMessageContainer> m_textContainers;

	private TextMessageContainer m_activeTextContainer;
}
