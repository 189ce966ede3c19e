/*
 * Shows quests on two levels inside one view. The first level lists the cities that have quests,
 * each with its completion percentage. Once a city is submitted, the second level lists that
 * city's quests beside a description pane. m_currentState decides which list UpdateViewForState
 * builds, while OnNavElementVisited records the highlighted city or fills the description with the
 * highlighted quest. Both lists share the view's runtime nav elements, so building one destroys
 * the other's elements, and back from the quest level restores focus and scroll on the city that
 * was opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;

public class QuestUIPanel : BaseView
{
    public enum EState
    {
        ShowingLocations,
        ShowingQuests,
    }

    private const string LocationNameStateKey = "location-name";
    private const string QuestStateKey = "quest";

    [Header("Item Prefabs")]
    [SerializeField]
    private UIQuestItem m_questItemPrefab;

    [SerializeField]
    private UIQuestLocationItem m_locationItemPrefab;

    [Header("Item Containers")]
    [SerializeField]
    private ItemContainerUIPanel m_locationItemContainer;

    [SerializeField]
    private ItemContainerUIPanel m_questItemContainer;

    [Header("Panel Elements")]
    [SerializeField]
    private UIQuestItem m_questDescription;

    [SerializeField]
    private TextMeshProUGUI m_questContainerTitle;

    /// <summary>
    /// This is written only while cities are showing, so it holds the last highlighted city, which
    /// both the quest list and the back navigation use.
    /// </summary>
    private string m_selectedLocation;
    private EState m_currentState;
    private ViewScrollHandler m_scrollHandler;

    public override ViewType ViewType
    {
        get { return ViewType.PauseMenuQuests; }
    }

    public override void Prepare()
    {
        // Every Prepare starts from the city list, whatever level was open before, and scrolls
        // that list to the top.
        m_currentState = EState.ShowingLocations;
        UpdateViewForState();
        SetScroll(0, m_locationItemContainer.ItemContainer.gameObject, m_locationItemContainer.ScrollRect);
    }

    private void UpdateViewForState()
    {
        if (m_currentState == EState.ShowingLocations)
        {
            EnableQuestPanel(false);
            // The description pane belongs to the quest level, so it is hidden together with the
            // quest list.
            m_questDescription.gameObject.SetActive(false);
            CreateLocationPanel();
            EnableLocationPanel(true);
        }
        else if(m_currentState == EState.ShowingQuests)
        {
            EnableLocationPanel(false);
            // Uses the city remembered by OnNavElementVisited; the submit message itself is never
            // read.
            CreateQuestPanel(m_selectedLocation);
            EnableQuestPanel(true);
            m_questDescription.gameObject.SetActive(true);
            SetNavigationDefaultOnRuntimeElement();
            SetScroll(0, m_questItemContainer.ItemContainer.gameObject, m_questItemContainer.ScrollRect);
        }
        
    }

    public override void Show()
    {
        SetNavigationDefaultOnRuntimeElement();
        this.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        // Submitting a city moves to the quest level. Submitting a quest leaves the state as it
        // is, so UpdateViewForState rebuilds the same quest list and resets focus to the default
        // element and scroll to index 0.
        if(m_currentState == EState.ShowingLocations)
        {
            m_currentState = EState.ShowingQuests;
        }
        UpdateViewForState();
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
        // Each branch also checks its own key because the two levels store different state: quest
        // rows carry QuestStateKey and city rows carry LocationNameStateKey.
        if (m_currentState == EState.ShowingQuests && navElementState.ContainsKey(QuestStateKey))
        {
            QuestData questData = navElementState[QuestStateKey] as QuestData;
            m_questDescription.SetQuest(questData);
        }
        else if(m_currentState == EState.ShowingLocations && navElementState.ContainsKey(LocationNameStateKey))
        {
            m_selectedLocation = navElementState[LocationNameStateKey] as string;
        }
    }

    public override void Refresh()
    {
    }

    private void CreateQuestPanel(string location)
    {
        // Clears the city rows' nav elements so that navigation only reaches quest rows.
        DestroyRuntimeNavElements();
        
         List<QuestData> quests = MonoSingleton<QuestManager>.Instance.GetAllCityQuests(location);
         foreach(QuestData quest in quests)
         {
             CreateQuestItem(quest);
         }
         ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.DefaultSingleColumnNavigation);
    }

    private void CreateLocationPanel()
    {
        DestroyRuntimeNavElements();

        List<string> cityNames = MonoSingleton<QuestManager>.Instance.GetAllCitiesWithQuests();
        for(int i = 0; i < cityNames.Count; i++)
        {
            // Each city's percentage is fetched separately, with one QuestManager call per city.
            int percentageComplete = MonoSingleton<QuestManager>.Instance.GetCityPercentCompleted(cityNames[i]);
            CreateLocationItem(cityNames[i], percentageComplete);
        }
        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.DefaultSingleColumnNavigation);
    }

    private void CreateLocationItem(string locationName, int percentageComplete)
    {
        UIQuestLocationItem item = Instantiate(m_locationItemPrefab);
        item.transform.SetParent(m_locationItemContainer.ItemContainer);
        item.transform.localScale = Vector3.one;

        item.ShowLocationInfo(locationName, percentageComplete);
        UINavElement uiNavElement = item.GetComponent<UINavElement>();
        // The city name becomes the element ID so OnBackPressed can find this row again by name
        // through SetNavigationActiveOnTarget and GetNavElementIndex.
        uiNavElement.OverrideId(locationName);
        AddRuntimeNavElement(uiNavElement);
        uiNavElement.SetState(LocationNameStateKey, locationName);
    }

    private void EnableLocationPanel(bool enabled)
    {
        m_locationItemContainer.gameObject.SetActive(enabled);
    }

    private void EnableQuestPanel(bool enabled)
    {
        m_questItemContainer.gameObject.SetActive(enabled);
    }

    private void CreateQuestItem(QuestData questData)
    {
        UIQuestItem item = Instantiate(m_questItemPrefab);
        item.transform.SetParent(m_questItemContainer.ItemContainer);
        item.transform.localScale = Vector3.one;

        item.SetQuest(questData);
        UINavElement uiNavElement = item.GetComponent<UINavElement>();
        uiNavElement.OverrideId(questData.ID);
        AddRuntimeNavElement(uiNavElement);
        uiNavElement.SetState(QuestStateKey, questData);
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        // Propagation is always stopped, so this panel consumes the back press on either level.
        base.OnBackPressed(view, true);

        if(m_currentState == EState.ShowingQuests)
        {
            m_currentState = EState.ShowingLocations;
            UpdateViewForState();
            SetNavigationActiveOnTarget(m_selectedLocation);
            // The index is taken from the freshly rebuilt city list, so the scroll lands on the
            // same city even though its row was recreated.
            int locationNavElementIndex = GetNavElementIndex(m_selectedLocation);
            SetScroll(locationNavElementIndex, m_locationItemContainer.ItemContainer.gameObject, m_locationItemContainer.ScrollRect);
        }
        else
        {
            // Back from the city level refreshes the parent view and closes this panel.
            RefreshParentView();
            Hide();
        }
    }

    private void SetScroll(int targetIndex, GameObject contents, ScrollRect scrollRect)
    {
        // The scroll handler is looked up on this GameObject on first use and cached for later
        // calls.
        if(m_scrollHandler == null)
        {
            m_scrollHandler = GetComponent<ViewScrollHandler>();
        }
        
        m_scrollHandler.UpdateContentTarget(contents, scrollRect, targetIndex);
    }
}
