/*
 * Builds the settings menu: it tags each option element, reacts when one is pressed, and changes
 * volume while a slider element is selected. Setup labels every element with its own ID under the
 * "option" key, and HandleNavElementMessage switches on that label to change resolution, screen
 * mode or dialogue sound, or to quit. Update reads left and right input every frame and nudges the
 * music or effects volume through AudioEventManager, then redraws the matching slider. Resolution,
 * screen mode and dialogue sound are saved as soon as they change, but volumes are saved only on
 * the quit path. How Back behaves depends on m_pauseMenuMode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsUIPanel : BaseView
{
    /// <summary>
    /// Each of these strings is both the element ID looked up in Setup and compared in Update, and
    /// the "option" value matched in HandleNavElementMessage, so renaming one must keep all three
    /// uses in step.
    /// </summary>
    private const string SettingsBGMVolumeStateValue = "SettingsBGMVolume";
    private const string SettingsSEVolumeStateValue = "SettingsSEVolume";
    private const string SettingsRes1280StateValue = "SettingsRes1280";
    private const string SettingsRes1920StateValue = "SettingsRes1920";
    private const string SettingsFullScreenStateValue = "SettingsFullScreen";
    private const string SettingsWindowedStateValue = "SettingsWindowed";
    private const string SettingsSEDialoguesEnabledStateValue = "SettingsSEDialoguesEnabled";
    private const string SettingsSEDialoguesDisabledStateValue = "SettingsSEDialoguesDisabled";
    private const string SettingsQuitGame = "SettingsQuitGame";

    private const string OptionStateKey = "option";

    /// <summary>
    /// Sent to neighbouring views on Back when the panel is not in pause-menu mode.
    /// </summary>
    private const string VisitLastMessageKey = "visit-last";

    /// <summary>
    /// When true, Back stops propagation and refreshes the parent view; when false, it broadcasts
    /// VisitLastMessageKey to neighbours instead.
    /// </summary>
    [SerializeField]
    private bool m_pauseMenuMode;

    [SerializeField]
    private ImageSliderHandler m_bgmVolumeSlider;

    [SerializeField]
    private ImageSliderHandler m_seVolumeSlider;

    public override ViewType ViewType
    {
        get
        {
            return ViewType.SettingsMenu;
        }
    }

    public override void Setup(BaseView parentView = default(BaseView))
    {
        base.Setup(parentView);
        // Each element stores its own ID as its option state, so a press hands that same string
        // back to HandleNavElementMessage.
        AccessNavElement(SettingsBGMVolumeStateValue).SetState(OptionStateKey, SettingsBGMVolumeStateValue);
        AccessNavElement(SettingsSEVolumeStateValue).SetState(OptionStateKey, SettingsSEVolumeStateValue);
        AccessNavElement(SettingsRes1280StateValue).SetState(OptionStateKey, SettingsRes1280StateValue);
        AccessNavElement(SettingsRes1920StateValue).SetState(OptionStateKey, SettingsRes1920StateValue);
        AccessNavElement(SettingsFullScreenStateValue).SetState(OptionStateKey, SettingsFullScreenStateValue);
        AccessNavElement(SettingsWindowedStateValue).SetState(OptionStateKey, SettingsWindowedStateValue);
        AccessNavElement(SettingsSEDialoguesEnabledStateValue).SetState(OptionStateKey, SettingsSEDialoguesEnabledStateValue);
        AccessNavElement(SettingsSEDialoguesDisabledStateValue).SetState(OptionStateKey, SettingsSEDialoguesDisabledStateValue);

        // The quit element is optional, so it is looked up and tagged only when present; the other
        // eight are used without a check.
        if(AccessNavElement(SettingsQuitGame) != null)
        {
            AccessNavElement(SettingsQuitGame).SetState(OptionStateKey, SettingsQuitGame);

        }
    }

    /// <summary>
    /// Handle when a Nav element is pressed, but not drag handlers
    /// that are handled during Update()
    /// </summary>
    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        // Presses from elements with no "option" entry are ignored.
        if (!navElementState.ContainsKey(OptionStateKey))
            return;

        // A value that is not a string becomes null through "as" and falls through to the default
        // case.
        var state = navElementState[OptionStateKey] as string;
        switch (state)
        {
            case SettingsRes1280StateValue:              
                AudioEventManager.Instance.PlaySoundEvent("Menu_Click");
                // The current fullscreen flag is kept, and only the width (1280) is saved as the
                // resolution.
                Screen.SetResolution(1280, 720, Screen.fullScreen);
                PlayerSettingsKeys.SaveScreenResolution(1280);
                break;
            case SettingsRes1920StateValue:
                AudioEventManager.Instance.PlaySoundEvent("Menu_Click");
                Screen.SetResolution(1920, 1080, Screen.fullScreen);
                PlayerSettingsKeys.SaveScreenResolution(1920);
                break;
            case SettingsFullScreenStateValue:
                // Acts only when the mode really changes, so pressing Full Screen while already
                // full screen plays no click and saves nothing.
                if (!Screen.fullScreen)
                {
                    AudioEventManager.Instance.PlaySoundEvent("Menu_Click");
                    Screen.fullScreen = true;
                    PlayerSettingsKeys.SaveScreenMode(true);
                }
                break;
            case SettingsWindowedStateValue:
                if (Screen.fullScreen)
                {
                    AudioEventManager.Instance.PlaySoundEvent("Menu_Click");
                    Screen.fullScreen = false;
                    PlayerSettingsKeys.SaveScreenMode(false);
                }
                break;
            // Saves the volumes, screen mode and width before loading the "Init" scene
            // asynchronously.
            case SettingsQuitGame:
                AudioEventManager.Instance.PlaySoundEvent("Menu_Back");
                SavePreferences();
                SceneManager.LoadSceneAsync("Init");
                break;
            // The dialogue toggles save only on a real change and, unlike the other options, play
            // no click.
            case SettingsSEDialoguesEnabledStateValue:
                if (!PlayerSettingsKeys.IsDialogueSoundEnabled)
                {
                    PlayerSettingsKeys.SaveDialogueSEEnable(true);
                }
                break;
            case SettingsSEDialoguesDisabledStateValue:
                if (PlayerSettingsKeys.IsDialogueSoundEnabled)
                {
                    PlayerSettingsKeys.SaveDialogueSEEnable(false);
                }
                break;
            default:
                break;
        }


    }

    public override void Prepare()
    {
        SetNavigationDefault();
        // An amount of 0 leaves the volume unchanged but re-clamps it and syncs both slider fills
        // with AudioEventManager when the menu opens; each call still plays "Menu_Select".
        HandleSettingsBGMVolumeValue(false, 0);
        HandleSettingsSEVolumeValue(false, 0);
    }

    private void Update()
    {
        // Runs every frame; does nothing unless a volume element is the current selection.
        var currentNavElement = UNSAFE__GetCurrentSelectedNavElement();
        if (currentNavElement == null || (currentNavElement.ID != SettingsBGMVolumeStateValue 
                && currentNavElement.ID != SettingsSEVolumeStateValue))
            return;

        // Left is checked first, so if both directions report pressed in the same frame, the
        // volume goes down.
        if (InputManager.Instance.UIController.LeftPressed)
        {
            if (currentNavElement.ID == SettingsBGMVolumeStateValue)
                HandleSettingsBGMVolumeValue(false);
            else if (currentNavElement.ID == SettingsSEVolumeStateValue)
                HandleSettingsSEVolumeValue(false);
        }
        else if (InputManager.Instance.UIController.RightPressed)
        {
            if (currentNavElement.ID == SettingsBGMVolumeStateValue)
                HandleSettingsBGMVolumeValue(true);
            else if (currentNavElement.ID == SettingsSEVolumeStateValue)
                HandleSettingsSEVolumeValue(true);
        }
    }

    /// <summary>
    /// Shifts the music volume by amount × Time.deltaTime, so the change depends on frame time
    /// rather than frame count: at 30 and a 0.02 s frame the step is 0.6, clamped to between 0 and
    /// MaxVolumeValue.
    /// </summary>
    private void HandleSettingsBGMVolumeValue(bool addValue, int amount = 30)
    {
        AudioEventManager.Instance.PlaySoundEvent("Menu_Select");
        float newValue = AudioEventManager.Instance.CurrentBGMVolume + (addValue ? amount * Time.deltaTime : (amount * Time.deltaTime) * -1);
        newValue = Mathf.Clamp(newValue, 0, AudioEventManager.Instance.MaxVolumeValue);
        AudioEventManager.Instance.MusicVolumeChanged(newValue);
        // The slider gets a 0–1 ratio: a volume of 50.6 with a maximum of 100 gives 0.506 before
        // Truncate(2).
        var fillValue = (newValue / AudioEventManager.Instance.MaxVolumeValue).Truncate(2);
        m_bgmVolumeSlider.SetFillValue(fillValue, AudioEventManager.Instance.MaxVolumeValue);
    }

    /// <summary>
    /// Same steps as the music handler, applied to the effects volume and its slider.
    /// </summary>
    private void HandleSettingsSEVolumeValue(bool addValue, int amount = 30)
    {
        AudioEventManager.Instance.PlaySoundEvent("Menu_Select");
        float newValue = AudioEventManager.Instance.CurrentSFXVolume + (addValue ? amount * Time.deltaTime : (amount * Time.deltaTime) * -1);
        newValue = Mathf.Clamp(newValue, 0, AudioEventManager.Instance.MaxVolumeValue);
        AudioEventManager.Instance.SFXVolumeChanged(newValue);
        var fillValue = (newValue / AudioEventManager.Instance.MaxVolumeValue).Truncate(2);
        m_seVolumeSlider.SetFillValue(fillValue, AudioEventManager.Instance.MaxVolumeValue);
    }

    private void SavePreferences()
    {
        // The volumes are written to settings only here, and within this class only the quit
        // option calls this.
        PlayerSettingsKeys.SaveBGMVolume(AudioEventManager.Instance.CurrentBGMVolume);
        PlayerSettingsKeys.SaveSEVolume(AudioEventManager.Instance.CurrentSFXVolume);
        PlayerSettingsKeys.SaveScreenMode(Screen.fullScreen);
        // Screen.width is stored as the resolution, matching the 1280 or 1920 that the resolution
        // options save.
        PlayerSettingsKeys.SaveScreenResolution(Screen.width);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        // The incoming stopPropagation is ignored; m_pauseMenuMode is passed in its place.
        base.OnBackPressed(view, m_pauseMenuMode);
        if (m_pauseMenuMode)
        {
            RefreshParentView();
        }
        else
        {
            // Outside pause mode, neighbours receive VisitLastMessageKey with no data.
            BroadcastMessageToNeighbors(VisitLastMessageKey, null);
        }
        AudioEventManager.Instance.PlaySoundEvent("Menu_Back");
        Hide();
    }

    public override void OnNavElementVisited(System.Collections.Generic.Dictionary<string, object> navElementState)
    {
    }

    public override void Refresh()
    {
    }
}
