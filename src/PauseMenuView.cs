/*
 * Runs the pause menu. Prepare pauses game time, shows the overview child view, fills the city and
 * location labels and sets the default focus; Hide unpauses. Setup tags each fixed option element
 * with its own option name, and HandleNavElementMessage reads that name back to choose a child
 * view through m_optionLookup. Prepare also works out whether any notes or quests exist, and those
 * flags gate the Notes and Quest options. Exit and Back both go through Hide, so both resume time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class PauseMenuView : BaseView
{
    /// <summary>
    /// Each option name serves both as the nav element id looked up in Setup and as the value
    /// stored on that element.
    /// </summary>
    private const string MainMenuOptionItemsState = "MainMenuOptionItems";
    private const string MainMenuOptionSkillsState = "MainMenuOptionSkills";
    private const string MainMenuOptionEquipState = "MainMenuOptionEquip";
    private const string MainMenuOptionPartyState = "MainMenuOptionParty";
    private const string MainMenuOptionNotesState = "MainMenuOptionNotes";
    private const string MainMenuOptionQuestState = "MainMenuOptionQuest";
    private const string MainMenuOptionSettingsState = "MainMenuOptionSettings";
    private const string MainMenuOptionExitState = "MainMenuOptionExit";
    private const string MainMenuOptionStateKey = "option";

    [SerializeField] private TMPro.TextMeshProUGUI m_cityText;
    [SerializeField] private TMPro.TextMeshProUGUI m_locationText;
    [SerializeField] private TMPro.TextMeshProUGUI m_moneyText;

    /// <summary>
    /// Exit has no entry because ShowPauseMenuChildView handles it before the lookup. Any other
    /// unlisted name does nothing.
    /// </summary>
    private static Dictionary<string, ViewType> m_optionLookup = new Dictionary<string, ViewType>()
    {
        { PauseMenuView.MainMenuOptionItemsState, ViewType.PauseMenuItems  },
        { PauseMenuView.MainMenuOptionSkillsState, ViewType.PauseMenuSkills },
        { PauseMenuView.MainMenuOptionNotesState, ViewType.PauseMenuNotes },
        { PauseMenuView.MainMenuOptionEquipState, ViewType.PauseMenuEquip },
        { PauseMenuView.MainMenuOptionPartyState, ViewType.PauseMenuParty },
        { PauseMenuView.MainMenuOptionSettingsState, ViewType.SettingsMenu },
        { PauseMenuView.MainMenuOptionQuestState, ViewType.PauseMenuQuests }
    };

    /// <summary>
    /// Both flags are recomputed on every Prepare.
    /// </summary>
    private bool m_shouldShowNotes = false;
    private bool m_shouldShowQuests = false;

    #region Properties

    public TextMeshProUGUI CityText
    {
        get { return m_cityText; }
    }

    public TextMeshProUGUI LocationText
    {
        get { return m_locationText; }
    }

    public TextMeshProUGUI MoneyText
    {
        get { return m_moneyText; }
    }

    public override ViewType ViewType
    {
        get
        {
            return ViewType.PauseMenu;
        }
    }

    #endregion

    #region Overridden Methods  
     
    public override void Setup(BaseView parentView = null)
    {
        // After base.Setup, each option element is found by its option name and stores that same
        // name under the option key. A later selection message therefore says which option was
        // picked. All eight names must exist as nav elements.
        base.Setup(parentView);

        //Setup Each View to send a Message to 
        AccessNavElement(PauseMenuView.MainMenuOptionItemsState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionItemsState);
        AccessNavElement(PauseMenuView.MainMenuOptionSkillsState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionSkillsState);
        AccessNavElement(PauseMenuView.MainMenuOptionEquipState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionEquipState);
        AccessNavElement(PauseMenuView.MainMenuOptionPartyState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionPartyState);
        AccessNavElement(PauseMenuView.MainMenuOptionNotesState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionNotesState);
        AccessNavElement(PauseMenuView.MainMenuOptionQuestState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionQuestState);
        AccessNavElement(PauseMenuView.MainMenuOptionSettingsState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionSettingsState);
        AccessNavElement(PauseMenuView.MainMenuOptionExitState).SetState(PauseMenuView.MainMenuOptionStateKey, PauseMenuView.MainMenuOptionExitState);

        // Column navigation is applied to the fixed option elements rather than to runtime ones.
        UNSAFE_ApplyNavigationOverrideToNonRuntimeNavElements((targetNavElement, index, items) => { NavigationTemplates.DefaultSingleColumnNavigation(targetNavElement, index, items); });

    }

    public void UpdateMenuInfo()
    {
        if (m_cityText)
        {
            // The labels are optional, and a null name shows as empty text.
            m_cityText.text = MonoSingleton<LevelManager>.Instance.CurrentLocationData.CityName ?? string.Empty;
        }

        if (m_locationText)
        {
            m_locationText.text = MonoSingleton<LevelManager>.Instance.CurrentLocationData.LocationName ?? string.Empty;
        }
    }

    public override void Prepare()
    {
        m_shouldShowNotes = false;
        m_shouldShowQuests = false;
         
        // Notes counts as available when the inventory holds at least one Note item.
        m_shouldShowNotes = GameUtils.Inventory.GetAllItemsOfType(EItemType.Note).Count > 0;

        var cities = MonoSingleton<QuestManager>.Instance.GetAllCitiesWithQuests();

        // The flag is overwritten on each city until one has quests. With cities A (0 quests) and
        // B (2 quests), the loop stops at B with true. If no city has quests, it ends false.
        foreach (var city in cities)
        {
            var quests = MonoSingleton<QuestManager>.Instance.GetAllCityQuests(city);

            m_shouldShowQuests = quests.Count > 0;

            if (m_shouldShowQuests)
            {
                break;
            }
        }
         
        // Time is paused before the overview is shown. Hide is the only place here that unpauses
        // it.
        MonoSingleton<TimeManager>.Instance.Pause();

        ShowChild(ViewType.PauseMenuOverview);
        
        UpdateMenuInfo();

        SetNavigationDefault();
    }

    public override void Show()
    {
        base.Show();
        this.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();

        // Unpausing here means closing by Exit or by Back both resume time.
        MonoSingleton<TimeManager>.Instance.UnPause();

        this.gameObject.SetActive(false);
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        if (navElementState.ContainsKey(MainMenuOptionStateKey))
        {
            // The cast assumes the stored option value is a string, as Setup stores it.
            string selectedOption = (string)navElementState[MainMenuOptionStateKey];

            //Visit Appropriate Nav Options
            ShowPauseMenuChildView(selectedOption);
        }

    }

    private void ShowPauseMenuChildView(string option)
    {
        if (option == PauseMenuView.MainMenuOptionExitState)
        {
            Hide();
            return;
        }

        //Don't Allow if there are no notes
        if (option == PauseMenuView.MainMenuOptionNotesState && m_shouldShowNotes == false)
        {
            // The Notes option stays selectable, but with no notes it only plays the negative
            // sound and stays on the current view.
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");
            return;
        }

        //Don't Allow if there are no quests
        if (option == PauseMenuView.MainMenuOptionQuestState && m_shouldShowQuests == false)
        {
            // Same gate for Quest, driven by the flag computed in Prepare.
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");
            return;
        }


        if (m_optionLookup.ContainsKey(option) == true)
        {
            // The overview is hidden before the chosen child is shown, so only one occupies the
            // menu.
            HideChild(ViewType.PauseMenuOverview);

            ShowChild(m_optionLookup[option]);
        }
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
    }

    public override void Refresh()
    {
        // Returns to the overview and restores focus to the last visited option instead of the
        // default one.
        ShowChild(ViewType.PauseMenuOverview);

        SetNavigationLastVisited();
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        // Always passes true for stopPropagation, then closes the whole menu, which unpauses time.
        base.OnBackPressed(view, true);
        
        Hide();

    }

    #endregion
}
