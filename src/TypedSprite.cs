/*
 * Serializable pair of an entity sprite type and a sprite, each with a plain get and set property.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TypedSprite
{
	[SerializeField]
	private EEntitySpriteType m_imageType;

	[SerializeField]
	private Sprite m_texture;

	public EEntitySpriteType ImageType
	{
		get
		{
			return m_imageType;
		}
		set
		{
			m_imageType = value;
		}
	}

	public Sprite Texture
	{
		get
		{
			return m_texture;
		}
		set
		{
			m_texture = value;
		}
	}
}
