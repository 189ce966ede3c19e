/*
 * Presents a list of save slots that the player picks either to write the current progress or to
 * load a saved game, depending on the mode passed to ShowSaveLoadMenu. ShowSaveLoadMenu sets the
 * mode and title. Prepare then reads the existing save info, pauses time and builds one navigable
 * button per slot, each carrying its SaveInfo and slot index as nav state. Choosing a button goes
 * through HandleNavElementMessage to SaveGame or LoadSaveGame, and visiting one mirrors its info
 * in the side description. Hide destroys the runtime buttons, unpauses time and tells subscribers
 * whether a save happened while the menu was open.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SaveLoadMenuView : BaseView
{
    /// <summary>
    /// Decides what choosing a slot does and where back navigation leads; FromGameOver loads like
    /// Loading but returns to the game over menu.
    /// </summary>
    public enum EWindowMode
    {
        Saving,
        Loading,
        FromGameOver,
    }

    /// <summary>
    /// Receives true when SaveGame ran since the last Prepare.
    /// </summary>
    public delegate void OnSaveLoadMenuClosed(bool gameSaved);

    /// <summary>
    /// Keys under which each slot's nav element stores its SaveInfo and slot index; both must be
    /// present before a choice or a visit is handled.
    /// </summary>
    private const string SaveInfoStateKey = "save-info";
    private const string ListIndexStateKey = "list-index";

    private OnSaveLoadMenuClosed m_onSaveLoadMenuClosedCallback = null;
    private EWindowMode m_mode = EWindowMode.Saving;
    private List<SaveInfo> m_saveSlots = null;
    /// <summary>
    /// Reset in Prepare, set by SaveGame and reported to subscribers on Hide.
    /// </summary>
    private bool m_isGameSaved = false;

    [Header("SaveLoad ItemContainer")]
    [SerializeField] private GameObject m_itemsContainer = null;

    [Header("Slot Prefab")]
    [SerializeField] private UISaveFileHandler m_saveSlotPrefab = null;
    [SerializeField] private TextMeshProUGUI m_panelDescriptionText = null;

    [SerializeField] private UISaveFileHandler m_rightDescription = null;

    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// The delegate is multicast, so adding the same handler twice makes it run twice on close.
    /// </summary>
    public void AddOnCloseViewSubscription(OnSaveLoadMenuClosed onCloseSubscription)
    {
        m_onSaveLoadMenuClosedCallback += onCloseSubscription;
    }

    public void RemoveOnCloseViewSubscription(OnSaveLoadMenuClosed onCloseSubscription)
    {
        m_onSaveLoadMenuClosedCallback -= onCloseSubscription;
    }

    #endregion PUBLIC_FUNCTIONS

    #region OVERRIDE_FUNCTIONS

    public override ViewType ViewType => ViewType.SaveLoadMenu;

    /// <summary>
    /// Nav elements lacking either state key are ignored. In the loading modes, a save is loaded
    /// only when its version equals the current version and its id is not -1; any other save plays
    /// a negative sound. In saving mode any slot is overwritten, including a blank one.
    /// </summary>
    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        if (navElementState.ContainsKey(SaveInfoStateKey) && navElementState.ContainsKey(ListIndexStateKey))
        {
            var saveInfo = navElementState[SaveInfoStateKey] as SaveInfo;

            if (m_mode.Equals(EWindowMode.Loading) || m_mode.Equals(EWindowMode.FromGameOver))
            {
                if (saveInfo.SaveVersion == SaveInfo.CURRENT_SAVE_VERSION && saveInfo.SaveId != -1)
                {
                    LoadSaveGame(saveInfo);
                }
                else
                {
                    AudioEventManager.Instance.PlaySoundEvent("Menu_Negative");
                }
            }
            else if (m_mode.Equals(EWindowMode.Saving))
            {
                SaveGame(saveInfo);
            }
        }
    }

    /// <summary>
    /// Copies the highlighted slot's info and index into the right-hand description panel.
    /// </summary>
    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
        if (navElementState.ContainsKey(SaveInfoStateKey) && navElementState.ContainsKey(ListIndexStateKey))
        {
            SaveInfo info = navElementState[SaveInfoStateKey] as SaveInfo;
            int index = (int)navElementState[ListIndexStateKey];
            m_rightDescription.SetButtonInfo(info, index);
        }
    }
    #endregion OVERRIDE_FUNCTIONS

    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// The mode is stored before Prepare so that later choices and back presses use it. Titles come
    /// from localization keys, with the English text as the fallback.
    /// </summary>
    public void ShowSaveLoadMenu(EWindowMode mode)
    {
        m_mode = mode;

        switch (mode)
        {
            case EWindowMode.Saving:
                m_panelDescriptionText.text = "Select slot to save the current progression".GetLocalizedFieldOrDefault("save-panel-title");
                break;
            case EWindowMode.Loading:
                m_panelDescriptionText.text = "Select a save file".GetLocalizedFieldOrDefault("load-panel-title");
                break;
            case EWindowMode.FromGameOver:
                m_panelDescriptionText.text = "Select a save file".GetLocalizedFieldOrDefault("load-panel-title");
                break;
            default:
                break;
        }

        Prepare();
        Show();
    }

    /// <summary>
    /// The nav element id is the slot's SaveId as text. The button is parented with
    /// worldPositionStays set to true, and its local scale is then reset to one to cancel any scale
    /// change that reparenting applies.
    /// </summary>
    private void CreateSaveSlotButton(SaveInfo saveInfo, int index, bool isNewSaveSlot)
    {
        UISaveFileHandler saveSlot = Instantiate(m_saveSlotPrefab);

        UINavElement navElement = saveSlot.GetComponent<UINavElement>();
        navElement.OverrideId(saveInfo.SaveId.ToString());
        AddRuntimeNavElement(navElement);

        saveSlot.SetButtonInfo(saveInfo, index);
        saveSlot.transform.SetParent(m_itemsContainer.transform, true);
        saveSlot.transform.localScale = Vector3.one;

        navElement.SetNonNullableState<int>(ListIndexStateKey, index);
        navElement.SetState(SaveInfoStateKey, saveInfo);
    }

    /// <summary>
    /// Builds exactly MAX_SAVE_SLOTS buttons for ids 0 to MAX_SAVE_SLOTS-1. A slot with no loaded
    /// save gets a blank SaveInfo holding only its id. For example, with three slots and saves for
    /// ids 0 and 2, slot 1 becomes a fresh entry. Saves with ids outside that range get no button.
    /// </summary>
    private void UpdateSlots()
    {
        int slotCount = SaveInfo.MAX_SAVE_SLOTS;

        for (int i = 0; i < slotCount; i++)
        {
            bool isNewSaveSlot = false;
            SaveInfo saveSlot = m_saveSlots.Find(x => x.SaveId.Equals(i));
            if (saveSlot == null)
            {
                saveSlot = new SaveInfo { SaveId = i };
                isNewSaveSlot = true;
            }
            CreateSaveSlotButton(saveSlot, i, isNewSaveSlot);
        }

        // Navigation is applied after all buttons exist, so the single-column template links every
        // slot.
        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.DefaultSingleColumnNavigation);
    }

    /// <summary>
    /// The base method is always called with stopPropagation set to true. Saving and Loading
    /// refresh the world state's menu block time before closing, and Loading then returns to the
    /// main menu. FromGameOver instead hides through UIManager and shows the game over menu.
    /// </summary>
    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        base.OnBackPressed(view, true);
        switch (m_mode)
        {
            case EWindowMode.Saving:
                GameStateManager.Instance.GetState<WorldState>(GameStateManager.EGameState.WorldState).RefreshBlockMenuTime();
                Hide();
                break;
            case EWindowMode.Loading:
                GameStateManager.Instance.GetState<WorldState>(GameStateManager.EGameState.WorldState).RefreshBlockMenuTime();
                AudioEventManager.Instance.PlaySoundEvent("Menu_Back");
                Hide();
                UIManager.Instance.ShowView(ViewType.MainMenu);

                break;
            case EWindowMode.FromGameOver:
                AudioEventManager.Instance.PlaySoundEvent("Menu_Back");
                UIManager.Instance.HideView(ViewType.SaveLoadMenu);
                UIManager.Instance.ShowView(ViewType.GameOverMenu);
                break;
            default:
                break;
        }
    }

    private void SaveGame(SaveInfo saveInfo)
    {
        // Records the current location on the slot's info before the progress is written under its
        // id.
        saveInfo.LocationId = LevelManager.Instance.CurrentLocationData.ID;
        saveInfo.SaveId = saveInfo.SaveId;
        GameUtils.SaveProgressData(saveInfo.SaveId);
        AudioEventManager.Instance.PlaySoundEvent("Menu_Save");
        m_isGameSaved = true;
        // The flag is set before Hide so that the close callback reports true.
        GameStateManager.Instance.GetState<WorldState>(GameStateManager.EGameState.WorldState).RefreshBlockMenuTime();
        Hide();
    }

    /// <summary>
    /// Loading finishes in a callback. On failure the menu stays open and plays a failure sound. On
    /// success it hides first, then applies the loaded data and restarts played-time tracking.
    /// </summary>
    private void LoadSaveGame(SaveInfo saveInfo)
    {
        GameUtils.TryLoadSaveData(saveInfo.SaveId, (bool success, SaveData saveData) =>
        {
            if (success)
            {
                Hide();
                GameUtils.SetAndReloadGameData(saveData);
                TimeManager.Instance.SetUpdatePlayedTime(true);
                TimeManager.Instance.InitializeSessionTime();
                AudioEventManager.Instance.PlaySoundEvent("Menu_Load");
            }
            else
            {
                AudioEventManager.Instance.PlaySoundEvent("UI_Failed_Shot");
            }
        });
    }
    #endregion PUBLIC_FUNCTIONS

    #region PROTECTED_FUNCTIONS

    /// <summary>
    /// Called by ShowSaveLoadMenu before Show. It rereads save information each time, so the slots
    /// reflect earlier saves, and it pauses time, which Hide undoes.
    /// </summary>
    public override void Prepare()
    {
        m_isGameSaved = false;
        if (m_saveSlots is null)
        {
            m_saveSlots = new List<SaveInfo>();
        }
        if (m_saveSlots.Count > 0)
        {
            m_saveSlots.Clear();
        }
        m_saveSlots = GameUtils.LoadSaveInformation();
        TimeManager.Instance.Pause();
        UpdateSlots();
        SetNavigationDefaultOnRuntimeElement();
    }

    public override void Show()
    {
        base.Show();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The runtime slot buttons are destroyed here, so each reopening needs Prepare to rebuild
    /// them. The close callback runs after time is unpaused.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        gameObject.SetActive(false);
        DestroyRuntimeNavElements();
        TimeManager.Instance.UnPause();
        if (m_onSaveLoadMenuClosedCallback != null)
        {
            m_onSaveLoadMenuClosedCallback(m_isGameSaved);
        }
    }

    public override void Refresh()
    {
    }

    #endregion PROTECTED_FUNCTIONS
}
