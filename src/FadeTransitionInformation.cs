/// <summary>
/// Read-only view over a FadeInfo that can only be built through Create, because the constructor is
/// private. SetMode and SetDelayPerFrame write into the wrapped FadeInfo, so the caller's object
/// changes too.
/// </summary>
public class FadeTransitionInformation
{
	private FadeInfo m_fadeInfo;

	private FadeTransitionInformation()
	{
	}

	public float DelayPerFrame
	{
		get
		{
			return m_fadeInfo.DelayPerFrame;
		}
	}

	public TransitionsManager.EPatternType FadeOutPattern
	{
		get
		{
			return m_fadeInfo.FadeOutPattern;
		}
	}

	public TransitionsManager.EPatternType FadeInPattern
	{
		get
		{
			return m_fadeInfo.FadeInPattern;
		}
	}

	public TransitionsManager.ETransitionMode Mode
	{
		get
		{
			return m_fadeInfo.Mode;
		}
	}

	public bool IsClassic
	{
		get
		{
			return m_fadeInfo.IsClassicFade;
		}
	}

	/// <summary>
	/// Keeps the given reference as it is; with a null fadeInfo every property and setter throws.
	/// </summary>
	public static FadeTransitionInformation Create(FadeInfo fadeInfo)
	{
		FadeTransitionInformation result = new FadeTransitionInformation
		{
			m_fadeInfo = fadeInfo
		};
		return result;
	}

	public void SetMode(TransitionsManager.ETransitionMode mode)
	{
		m_fadeInfo.Mode = mode;
	}

	public void SetDelayPerFrame(float delay)
	{
		m_fadeInfo.DelayPerFrame = delay;
	}
}
