/*
 * Music and ambience event keys; when a key is empty, BattleState stops that audio instead of
 * playing it.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SoundConfig
{
	public string MusicKey;

	public string AmbienceKey;

	public SoundConfig()
	{
		MusicKey = string.Empty;
		AmbienceKey = string.Empty;
	}
}
