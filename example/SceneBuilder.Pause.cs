// The host's scene builder, the pause menu: PauseMenuView with its panels, their row prefabs and nav
// elements, as the UI canvas in "Init" holds them.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// The menu view is built under the UI manager, and every panel is built under the menu. The
    /// strings given to View name nav elements, which end up in the panel's m_navElements, as the
    /// equip slots below show.
    /// </summary>
    private static PauseMenuView Pause(GameObject uiManager)
    {
        PauseMenuView pause = View<PauseMenuView>(uiManager, "MainMenuOptionItems", "MainMenuOptionSkills", "MainMenuOptionEquip",
            "MainMenuOptionParty", "MainMenuOptionNotes", "MainMenuOptionQuest", "MainMenuOptionSettings", "MainMenuOptionExit");
        GameObject parent = pause.gameObject;
        // The two row prefabs are shared. The stats row serves the overview, party and
        // party-selection panels, and the item row serves the items and notes panels.
        GameObject statsRow = Prefab("ActorStatsRow", typeof(UINavElement), typeof(UIActorStatsHandler));
        GameObject itemRow = Prefab("ItemRow", typeof(UINavElement), typeof(UIInventoryItem));

        OverviewUIPanel overview = View<OverviewUIPanel>(parent);
        Set(overview, "m_actorStatsPrefab", statsRow.GetComponent<UIActorStatsHandler>());

        ItemUIPanel items = View<ItemUIPanel>(parent, "ItemPanelOverview", "ItemPanelConsumables", "ItemPanelKey", "ItemPanelEquipment");
        Set(items, "m_itemPrefab", itemRow.GetComponent<UIInventoryItem>());

        SkillsUIPanel skills = View<SkillsUIPanel>(parent);
        // The skill grid sits inside the skills panel and is kept active by Shown.
        SkillsNavigationPanelView skillGrid = Shown(View<SkillsNavigationPanelView>(skills.gameObject));
        Set(skills, "m_actorButtonPrefab", Tab());
        Set(skills, "m_actorButtonContainer", TabRow(parent, "SkillsTabs"));
        Set(skillGrid, "m_skillItemPrefab", Prefab("SkillRow", typeof(UINavElement), typeof(UISkillsInventoryItem)).GetComponent<UISkillsInventoryItem>());
        // The grid and the skills panel share one description object, read from the panel's own
        // field.
        Set(skillGrid, "m_skillDescription", Get(skills, "m_skillDescription"));
        Children(skills, skillGrid);

        EquipUIPanel equip = View<EquipUIPanel>(parent);
        EquipNavigationPanelView slots = Shown(View<EquipNavigationPanelView>(equip.gameObject, "WeaponSlot", "ArmorSlot", "HelmetSlot", "AccessorySlot"));
        // Each equip slot nav element named above gets a UIEquipInventoryItem, which Fill then
        // completes.
        foreach (UINavElement slot in (List<UINavElement>)Get(slots, "m_navElements"))
        {
            Fill(slot.gameObject.AddComponent<UIEquipInventoryItem>());
        }
        GameObject equipRow = Prefab("EquipRow", typeof(UINavElement), typeof(UIEquipInventoryItem));
        EquipSelectionPanelView selection = Shown(View<EquipSelectionPanelView>(equip.gameObject));
        Set(selection, "m_equipItemPrefab", equipRow.GetComponent<UIEquipInventoryItem>());
        Set(equip, "m_actorButtonPrefab", Tab());
        Set(equip, "m_actorButtonContainer", TabRow(parent, "EquipTabs"));
        Children(equip, slots, selection);

        PartyUIPanel party = View<PartyUIPanel>(parent);
        Set(party, "m_itemPrefab", statsRow.GetComponent<UIActorStatsHandler>());

        NotesUIPanel notes = View<NotesUIPanel>(parent);
        Set(notes, "m_noteItemPrefab", itemRow.GetComponent<UIInventoryItem>());

        QuestUIPanel quests = View<QuestUIPanel>(parent);
        Fill(quests.gameObject.AddComponent<ViewScrollHandler>());
        Set(quests, "m_questItemPrefab", Prefab("QuestRow", typeof(UINavElement), typeof(UIQuestItem)).GetComponent<UIQuestItem>());
        Set(quests, "m_locationItemPrefab", Prefab("QuestLocationRow", typeof(UINavElement), typeof(UIQuestLocationItem)).GetComponent<UIQuestLocationItem>());

        SettingsUIPanel settings = View<SettingsUIPanel>(parent, "SettingsBGMVolume", "SettingsSEVolume", "SettingsRes1280", "SettingsRes1920",
            "SettingsFullScreen", "SettingsWindowed", "SettingsSEDialoguesEnabled", "SettingsSEDialoguesDisabled", "SettingsQuitGame");
        // The settings panel is marked as running inside the pause menu.
        Set(settings, "m_pauseMenuMode", true);

        PartySelectionUIPanel partySelection = View<PartySelectionUIPanel>(parent);
        Set(partySelection, "m_actorStatPrefab", statsRow.GetComponent<UIActorStatsHandler>());

        // All nine panels are handed to the menu through Children, and the menu is the result.
        return Children(pause, overview, items, skills, equip, party, notes, quests, settings, partySelection);
    }

    /// <summary>
    /// A sub-panel that its parent never shows: it stays active in the scene.
    /// </summary>
    private static T Shown<T>(T view) where T : BaseView
    {
        // Making the sub-panel active here is what keeps it active in the scene, since its parent
        // never does so.
        view.gameObject.SetActive(true);
        return view;
    }

    /// <summary>
    /// The row the actor tabs go in. It sits in the pause menu beside the panel, so a panel still
    /// hidden while it prepares finds the tab labels.
    /// </summary>
    private static RectTransform TabRow(GameObject parent, string name)
    {
        // The RectTransform is added when the object is made, so the cast below always holds.
        GameObject row = new GameObject(name, typeof(RectTransform));
        row.transform.SetParent(parent.transform, false);
        return (RectTransform)row.transform;
    }

    /// <summary>
    /// An actor tab prefab: a nav element with a label below it.
    /// </summary>
    private static UINavElement Tab()
    {
        GameObject tab = Prefab("ActorTab", typeof(UINavElement));
        // The label is a child of the tab with its own TextMeshProUGUI.
        Child(tab, "Label", typeof(TextMeshProUGUI));
        return tab.GetComponent<UINavElement>();
    }
}
