/*
 * Shows one tab for each active party member and passes tab focus and presses down to its child
 * views. Visiting a tab broadcasts "tab-hovered" with the actor so a child can list that actor's
 * skills, and pressing it broadcasts "tab-pressed" and shows the description panel. Back from the
 * skills grid returns focus to the tabs, while Back from anywhere else closes this view.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SkillsUIPanel : BaseView
{
    private const string ActorTabStateKey = "actor-tab";

    private const string TabHoveredMessageKey = "tab-hovered";
    private const string TabPressedMessageKey = "tab-pressed";

    private const string LastVisitedMessageKey = "last-visited";
    private const string ElementSelectedMessageKey = "element-selected";
    private const string ActorTabMessageDataKey = "actor-tab";

    [SerializeField]
    private RectTransform m_actorButtonContainer;

    [SerializeField]
    private UISkillsInventoryItem m_skillDescription;

    [SerializeField]
    private UINavElement m_actorButtonPrefab;

    public override ViewType ViewType
    {
        get
        {
            return ViewType.PauseMenuSkills;
        }
    }

    public RectTransform ActorButtonContainer
    {
        get
        {
            return m_actorButtonContainer;
        }
    }

    public override void Prepare()
    {
        // Tabs are rebuilt on every Prepare, and the description stays hidden until a tab is
        // pressed.
        CreateActorTabs();
        m_skillDescription.gameObject.SetActive(false);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        // Focus moves to the default tab each time the view is shown.
        SetNavigationDefaultOnRuntimeElement();
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        if (navElementState.ContainsKey(ActorTabStateKey))
        {
            var actor = (navElementState[ActorTabStateKey] as Actor);
            // The actor is sent under "actor-tab", the key the skills grid reads.
            BroadcastMessageToChildren(TabPressedMessageKey, new Dictionary<string, object>
                {
                    { ActorTabStateKey, actor } 
                });
            m_skillDescription.gameObject.SetActive(true);
        }
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
        if (navElementState.ContainsKey(ActorTabStateKey))
        {
            var actor = (navElementState[ActorTabStateKey] as Actor);
            BroadcastMessageToChildren(TabHoveredMessageKey, new Dictionary<string, object>
            {
                { ActorTabStateKey, actor }
            });
        }
    }

    public override void Refresh()
    {
        
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        // Propagation always stops here, whatever the caller passed.
        base.OnBackPressed(view, true);
        // Back from the skills grid returns focus to the last tab visited instead of closing this
        // view.
        if (view.ViewType == ViewType.PauseMenuSkillsNavigationPanel)
        {
            SetNavigationLastVisited();
        }
        else
        {
            Hide();
            RefreshParentView();
        }
    }

    private void CreateActorTabs()
    {
        if (m_actorButtonContainer == null)
            return;

        DestroyRuntimeNavElements();

        // Tabs follow the order of the active party list and sit in a single navigable row.
        var activeActors = GameUtils.PartyMembers.GetActivePartyActors();
        foreach (var actor in activeActors)
        {
            CreateActorTab(actor);
        }

        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.DefaultSingleRowNavigation);
    }

    private void CreateActorTab(Actor actor)
    {
        var item = Instantiate(m_actorButtonPrefab);
        item.transform.SetParent(m_actorButtonContainer);
        item.transform.localScale = Vector3.one;
        // The label is written to the first TextMeshProUGUI found in the prefab's children, and
        // the element ID becomes the actor ID.
        item.GetComponentInChildren<TextMeshProUGUI>().text = actor.Name;
        item.OverrideId(actor.ID);
        AddRuntimeNavElement(item);
        item.SetState(ActorTabStateKey, actor);
    }
}
