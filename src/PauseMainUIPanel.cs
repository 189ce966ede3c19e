/*
 * Handles the pause menu's top-level buttons. A submitted button's GameObject name is parsed into
 * an EMenuPanels value, which picks the sub-panel type to activate. The Exit entry and a back
 * press both leave the pause state by unpausing time, playing the back cue, returning the game
 * state manager to its previous state and hiding the pause view.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMainUIPanel : BaseView
{
    /// <summary>
    /// Each member name has to match the name of a menu button exactly, because OnSubmitPressed
    /// turns button names into these values.
    /// </summary>
    public enum EMenuPanels
    {
        Items,
        Skills,
        Equip,
        Party,
        Notes,
        Settings,
        Exit,
        Quest,
    }

    public override ViewType ViewType
    {
        get { return ViewType.PauseMenu; }
    }

    private void SetPanelStateActive<T>(bool activateNavigation = false)
    {
    }

    public void SetNavegationActive(bool active)
    {
        // Only true has an effect; passing false leaves the panel state unchanged.
        if(active)
        {
            SetPanelStateActive<OverviewUIPanel>();
        }
    }

    protected void OnSubmitPressed(Button button)
    {
        // Enum.Parse with this overload is case-sensitive and throws ArgumentException when the
        // button name matches no member, for example a button named "Back".
        EMenuPanels menu = (EMenuPanels)Enum.Parse(typeof(EMenuPanels), button.name);
        switch(menu)
        {
            case EMenuPanels.Items:
                // Every panel entry asks for its panel type with navigation activation set to true
                // and plays the same click cue.
                SetPanelStateActive<ItemUIPanel>(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case EMenuPanels.Skills:
                SetPanelStateActive<SkillsUIPanel>(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case EMenuPanels.Equip:
                SetPanelStateActive<EquipUIPanel>(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case EMenuPanels.Party:
                SetPanelStateActive<PartyUIPanel>(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case EMenuPanels.Notes:
                SetPanelStateActive<NotesUIPanel>(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case EMenuPanels.Quest:
                SetPanelStateActive<QuestUIPanel>(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case EMenuPanels.Settings:
                SetPanelStateActive<SettingsUIPanel>(true);
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
                break;
            case EMenuPanels.Exit:
                // Exit reuses the back path instead of opening a panel, so it plays Menu_Back
                // there rather than Menu_Click.
                OnBackPressed();
                break;
            default:
                break;
        }
    }

    public void OnBackPressed()
    {
        // Pausing is undone before the previous game state is restored. That state is entered at
        // once with a null argument, and the pause view is hidden last.
        MonoSingleton<TimeManager>.Instance.UnPause();
        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Back");
        MonoSingleton<GameStateManager>.Instance.BackToPreviousStateInstant(null);
        MonoSingleton<UIManager>.Instance.HideView(ViewType.PauseMenu);
    }

    public override void Prepare()
    {
    }

    public override void Show()
    {
        this.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
    }

    public override void Refresh()
    {
    }
}
