/// <summary>
/// ID of every BaseView: the key UIManager finds views by and a parent keys its children by, so
/// siblings must differ. None is what views without a type of their own return.
/// </summary>
public enum ViewType
{
    None = 0,
    Dialogues = 1,
    GameOverMenu = 2,
    MainMenu = 3,
    MainMenuOptions = 4,
    MoraleHud = 5,
    PauseMenu = 6,
    PauseMenuEquip = 7,
    PauseMenuEquipNavigationPanel = 8,
    PauseMenuEquipSelectionPanel = 9,
    PauseMenuEquipSplat = 10,
    PauseMenuItems = 11,
    PauseMenuNotes = 12,
    PauseMenuOverview = 13,
    PauseMenuParty = 14,
    PauseMenuPartySelection = 15,
    PauseMenuQuests = 16,
    PauseMenuSkills = 17,
    PauseMenuSkillsNavigationPanel = 18,
    SaveLoadMenu = 19,
    SettingsMenu = 20,
    SniperMenu = 21,
}
