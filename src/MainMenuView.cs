/*
 * Drives the main menu screen. Prepare opens the options child, fills the version label and
 * switches from ambience to the menu music, while Show and Hide toggle the GameObject after the
 * base logic runs. Backing out of the settings menu stops further propagation and reopens the
 * options child.
 */
using TMPro;
using UnityEngine;

public class MainMenuView : BaseView
{
	[SerializeField] private SoundConfig m_BGMConfig;
	[SerializeField] private TextMeshProUGUI m_gameVersionLabel;
	[SerializeField] private TextAsset m_gameVersion;

	public override ViewType ViewType
	{
		get { return ViewType.MainMenu; }
	}

	public override void Prepare()
	{
		ShowChild(ViewType.MainMenuOptions);

		// The prefix is localized, with the quoted text as the fallback, and the raw text asset
		// contents are appended after it.
		m_gameVersionLabel.text = "EARLY ACCESS v".GetLocalizedFieldOrDefault("early-access-version") + m_gameVersion.text;

		AudioEventManager.Instance.StopAllAmbience();
		AudioEventManager.Instance.PlayMusicEvent("Intro_MenuNew");

	}

	public override void Show()
	{
		base.Show();

		gameObject.SetActive(true);
	}

	public override void Hide()
	{
		base.Hide();

		gameObject.SetActive(false);
	}

	public override void HandleNavElementMessage(System.Collections.Generic.Dictionary<string, object> navElementState)
	{

	}

	public override void OnBackPressed(BaseView view, bool stopPropagation = false)
	{
		if (view.ViewType == ViewType.SettingsMenu)
		{
			base.OnBackPressed(view, true);
			ShowChild(ViewType.MainMenuOptions);
		}
	}

	public override void OnNavElementVisited(System.Collections.Generic.Dictionary<string, object> navElementState)
	{

	}

	public override void Refresh()
	{

	}
}
