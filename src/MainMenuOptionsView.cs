/*
 * Main menu option list: Setup tags five nav elements with their option names, and a submit on one
 * of them is routed through HandleSubmitMessage to start a new game, start at a preset chapter,
 * continue, open settings or quit, each followed by a menu sound. m_busy blocks every submit while
 * set; busy and available messages switch it, and ExitGame sets it itself.
 */
using System.Collections.Generic;
using Ara;
using DG.Tweening;
using UnityEngine;

public class MainMenuOptionsView : BaseView
{
    private const string BusyMessageKey = "busy";
    private const string AvailableMessageKey = "available";
    private const string VisitLastMessageKey = "visit-last";

    private const string StateNewGame = "NewGame";
    private const string StatePlayNewChapter = "PlayNewChapter";
    private const string StateContinue = "Continue";
    private const string StateSettings = "Settings";
    private const string StateExit = "Exit";

    private const string OptionStateKey = "option";

    [SerializeField]
    private SoundConfig m_startGameSound;
    [SerializeField]
    private SoundConfig m_continueGameSound;
    [SerializeField]
    private SoundConfig m_exitGameSound;

    /// <summary>
    /// While true, HandleNavElementMessage ignores all submits; only an available message clears
    /// it.
    /// </summary>
    private bool m_busy;

    public override ViewType ViewType => ViewType.MainMenuOptions;

    public void SetBusy(bool busy)
    {
        m_busy = busy;
    }

    private void OpenSettings()
    {
        ShowNeighbor(ViewType.SettingsMenu);
    }

    private void StartGame()
    {
        // A save slot is created before the initial level loads; the empty level name here differs
        // from the chapter preset that PlayNewChapter passes.
        GameUtils.CreateSaveSlot();
        MonoSingleton<GameInitializer>.Instance.LoadInitLevel(string.Empty);
    }

    private void PlayNewChapter()
    {
        GameUtils.CreateSaveSlot();
        MonoSingleton<GameInitializer>.Instance.LoadInitLevel("GamePlay_Preset_Chapter2");
    }

    private void ContinueGame()
    {
        MonoSingleton<AudioManager>.Instance.Play2dSound(m_continueGameSound.AmbienceKey, 1f, false);
        // The main menu view is hidden before the save/load menu opens in Loading mode.
        MonoSingleton<UIManager>.Instance.HideView(ViewType.MainMenu);
        MonoSingleton<UIManager>.Instance.ShowSaveLoadMenu(SaveLoadMenuView.EWindowMode.Loading);
    }

    private void ExitGame()
    {
        if(m_busy) return;
        // Marked busy before quitting so further submits are ignored while the application shuts
        // down; the exit sound is started just before the quit request.
        m_busy = true;

        MonoSingleton<AudioManager>.Instance.Play2dSound(m_exitGameSound.AmbienceKey, 1f, false);

        Application.Quit();
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void Prepare()
    {
        // Each preparation puts focus back on the default option.
        SetNavigationDefault();
    }

    public override void Setup(BaseView parentView = null)
    {
        base.Setup(parentView);
        AccessNavElement(StateNewGame).SetState(OptionStateKey, StateNewGame);
        AccessNavElement(StateContinue).SetState(OptionStateKey, StateContinue);
        AccessNavElement(StateSettings).SetState(OptionStateKey, StateSettings);
        AccessNavElement(StateExit).SetState(OptionStateKey, StateExit);
        AccessNavElement(StatePlayNewChapter).SetState(OptionStateKey, StatePlayNewChapter);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void HandleMessage(string message, Dictionary<string, object> messageData, bool stopPropagation = false)
    {
        // Passes true as stopPropagation to the base regardless of the caller's value, then reacts
        // only to its own three message keys.
        base.HandleMessage(message, messageData, true);
        if(message == AvailableMessageKey) {
            SetBusy(false);
        }
        else if(message == BusyMessageKey) {
            SetBusy(true);
        }
        else if(message == VisitLastMessageKey) {
            SetNavigationLastVisited();
        }
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        if(m_busy) return;
        // Only elements tagged in Setup carry the option key; others are ignored.
        if(navElementState.ContainsKey(OptionStateKey)) {
            string optionName = (string)navElementState[OptionStateKey];
            HandleSubmitMessage(optionName);
        }
    }

    private void HandleSubmitMessage(string optionName)
    {
        // Every known option plays the click sound after its action except Exit, which plays the
        // back sound; an unknown name does nothing.
        switch(optionName) {
            case StateNewGame:
                StartGame();
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case StatePlayNewChapter:
                PlayNewChapter();
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case StateContinue:
                ContinueGame();
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case StateSettings:
                OpenSettings();
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case StateExit:
                ExitGame();
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
                break;
            default:
                break;
        }
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {

    }

    public override void Refresh()
    {

    }
}
