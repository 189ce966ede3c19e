/*
 * Serializable settings for a screen fade: the pattern for each direction, the transition mode,
 * the delay per frame and a classic flag.
 */
using System;

[System.Serializable]
public class FadeInfo
{
	public float DelayPerFrame;

	public TransitionsManager.EPatternType FadeOutPattern;

	public TransitionsManager.EPatternType FadeInPattern;

	public TransitionsManager.ETransitionMode Mode;

	public bool IsClassicFade = true;

	public static FadeInfo CreateDefault()
	{
		return new FadeInfo
		{
			DelayPerFrame = 0.001f,
			IsClassicFade = true
		};
	}
}
