/*
 * Game over screen offering to continue from a save or return to the title scene. Input is gated
 * by m_currentState. Prepare marks the view Busy until the open animation has had time to play,
 * and an accepted choice marks it Busy again so a second press is ignored. Show switches the audio
 * to the game over music.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverMenuView : BaseView
{
	public override ViewType ViewType
	{
		get
		{
			return ViewType.GameOverMenu;
		}
	}

	public override void Setup(BaseView parentView = null)
	{
		base.Setup(parentView);
		// The "option" state is what HandleNavElementMessage reads to pick a branch in
		// ApplyChoice.
		base.AccessNavElement("continue").SetState<string>("option", "continue");
		base.AccessNavElement("backtitle").SetState<string>("option", "backtitle");
	}

	private void ApplyChoice(string option)
	{
		this.m_currentState = GameOverMenuView.EGameOverViewState.Busy;
		if (option == "continue")
		{
			this.Hide();
			MonoSingleton<UIManager>.Instance.ShowSaveLoadMenu(SaveLoadMenuView.EWindowMode.FromGameOver);
		}
		else if (option == "backtitle")
		{
			SceneManager.LoadSceneAsync("Init");
		}
	}

	public override void Prepare()
	{
		this.m_currentState = GameOverMenuView.EGameOverViewState.Busy;
		MonoSingleton<UIManager>.Instance.HideView(ViewType.MoraleHud);
		this.m_unloadOperation = null;
		this.m_loadOperation = null;
		this.m_viewContainer.gameObject.SetActive(true);
		// Three seconds is used when the view has no Animator; otherwise the wait matches the
		// length of the "GameOverMenuOpen" clip.
		float openDuration = 3f;
		string animationName = "GameOverMenuOpen";
		Animator animator = base.GetComponent<Animator>();
		if (animator != null)
		{
			openDuration = animator.GetClipDuration(animationName);
		}
		// Focus and input are enabled only after the wait, so presses during the opening animation
		// are dropped.
		DOTween.Sequence().AppendInterval(openDuration).OnComplete(delegate
		{
			this.SetNavigationDefault();
			this.m_currentState = GameOverMenuView.EGameOverViewState.Available;
		}).Play<Sequence>();
	}

	public override void Show()
	{
		base.Show();
		MonoSingleton<RainManager>.Instance.StopRain();
		MonoSingleton<AudioEventManager>.Instance.StopAllAmbience();
		MonoSingleton<AudioEventManager>.Instance.StopAllMusic();
		MonoSingleton<AudioEventManager>.Instance.PlayMusicEvent("BGM_Game_Over");
		base.gameObject.SetActive(true);
	}

	public override void Hide()
	{
		base.Hide();
		base.gameObject.SetActive(false);
	}

	public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
	{
		if (this.m_currentState != GameOverMenuView.EGameOverViewState.Available)
		{
			return;
		}
		if (navElementState.ContainsKey("option"))
		{
			string option = navElementState["option"] as string;
			this.ApplyChoice(option);
		}
	}

	public override void Refresh()
	{
	}

	public override void OnNavElementVisited(Dictionary<string, object> navElementState)
	{
	}

	private const string OptionStateKey = "option";

	private const string ContinueState = "continue";

	private const string BackTitleState = "backtitle";

	[SerializeField]
	private GameObject m_viewContainer;

	/// <summary>
	/// Starts as Available, the enum's zero value, until Prepare sets it to Busy.
	/// </summary>
	private GameOverMenuView.EGameOverViewState m_currentState;

	private AsyncOperation m_unloadOperation;

	private AsyncOperation m_loadOperation;

	/// <summary>
	/// Available lets HandleNavElementMessage act on presses; Busy makes it return at once.
	/// </summary>
	public enum EGameOverViewState
	{
		Available,
		Busy
	}
}
