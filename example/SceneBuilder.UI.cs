// The host's scene builder, part three: the UI canvas with the views that UIManager shows.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// A view under parent, inactive until it is shown, with a nav element for each ID, each one
    /// below the one before it.
    /// </summary>
    public static T View<T>(GameObject parent, params string[] navIds) where T : BaseView
    {
        // Child names the object after T, adds T and fills T's empty serialized fields with
        // placeholders.
        GameObject view = Child(parent, typeof(T).Name, typeof(T));
        var navElements = new List<UINavElement>();
        foreach (string id in navIds)
        {
            // Each ID gets its own child nav element, and the same ID is written into that
            // element's m_id.
            navElements.Add(Set(Child<UINavElement>(view, id), "m_id", id));
        }

        // Links are explicit and vertical only: with "continue" and "backtitle", the first has no
        // up link and selects the second on down, and the second selects the first on up and has
        // no down link.
        for (int i = 0; i < navElements.Count; i++)
        {
            navElements[i].navigation = new UnityEngine.UI.Navigation
            {
                mode = UnityEngine.UI.Navigation.Mode.Explicit,
                selectOnUp = i > 0 ? navElements[i - 1] : null,
                selectOnDown = i + 1 < navElements.Count ? navElements[i + 1] : null,
            };
        }

        Set(view.GetComponent<T>(), "m_navElements", navElements);
        // The view is deactivated only after its nav elements are wired, so it starts hidden.
        view.SetActive(false);
        return view.GetComponent<T>();
    }

    /// <summary>
    /// Replaces m_children with a new list of the given views and returns the same view, so calls
    /// can nest.
    /// </summary>
    public static T Children<T>(T view, params BaseView[] children) where T : BaseView
    {
        Set(view, "m_children", new List<BaseView>(children));
        return view;
    }

    private static void BuildUI(GameObject uiManager)
    {
        uiManager.AddComponent<Canvas>();
        MainMenuView mainMenu = View<MainMenuView>(uiManager);
        // The options and settings views are parented under the main menu's object, not under
        // uiManager.
        Children(mainMenu, View<MainMenuOptionsView>(mainMenu.gameObject, "NewGame", "PlayNewChapter", "Continue", "Settings", "Exit"),
            View<SettingsUIPanel>(mainMenu.gameObject, "SettingsBGMVolume", "SettingsSEVolume", "SettingsRes1280", "SettingsRes1920",
                "SettingsFullScreen", "SettingsWindowed", "SettingsSEDialoguesEnabled", "SettingsSEDialoguesDisabled", "SettingsQuitGame"));
        Set(mainMenu, "m_gameVersion", new TextAsset("0.1"));

        // Every root view is a child of uiManager, and this list replaces UIManager's m_rootViews.
        var roots = new List<BaseView>
        {
            mainMenu,
            SaveLoadMenu(uiManager),
            View<GameOverMenuView>(uiManager, "continue", "backtitle"),
            Morale(uiManager),
            Dialogue(View<DialogueView>(uiManager)),
            SniperMenu(uiManager),
            Pause(uiManager),
        };
        Set(uiManager.GetComponent<UIManager>(), "m_rootViews", roots);
    }
}
