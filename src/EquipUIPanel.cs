/*
 * Builds one tab per active party actor and relays tab events to the child views. Visiting a tab
 * sends that tab's actor to the splat and navigation panels and notifies the selection panel.
 * Pressing a tab notifies the navigation panel. Prepare should run before Show, because Show picks
 * a default focus among the runtime tabs that Prepare adds. Going back from the navigation panel
 * returns focus to the last visited tab, while going back from any other view refreshes the parent
 * and hides this panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using Rewired;


public class EquipUIPanel : BaseView
{
    /// <summary>
    /// This key stores a tab's Actor in its nav state, and its presence marks an incoming nav
    /// message as coming from a tab.
    /// </summary>
    private const string ActorTabStateKey = "actor-tab";
    private const string ActorTabVisitedMessageKey = "actor-tab-visited";
    private const string ActorTabPressedMessageKey = "actor-tab-pressed";
    private const string TargetActorMessageStateKey = "target-actor";

    [Header("Tabs")]
    [SerializeField]
    private RectTransform m_actorButtonContainer = null;
    [SerializeField]
    private UINavElement m_actorButtonPrefab = null;

    [Header("Equip Item Prefab")]
    [SerializeField]
    private UIEquipInventoryItem m_equipItemPrefab = null;

	public override ViewType ViewType { get { return ViewType.PauseMenuEquip; } }

	public override void Prepare()
	{
		CreateActorTabs();
	}

	public override void Show()
    {
        gameObject.SetActive(true);
        SetNavigationDefaultOnRuntimeElement();
    }
    public override void Hide()
    {
        gameObject.SetActive(false);
    }

	public override void Refresh()
	{
	}

	public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
	{
		if (navElementState.ContainsKey(ActorTabStateKey))
        {
            SendMessageToChild(ViewType.PauseMenuEquipNavigationPanel, ActorTabPressedMessageKey, EmptyMessage);
        }
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
		//Grab the actor from the navElement's state and lets broadcast
		if (navElementState.ContainsKey(ActorTabStateKey))
        {
            // The as cast yields null if the stored value is not an Actor, and that null is
            // forwarded unchanged.
            Actor targetActor = navElementState[ActorTabStateKey] as Actor; 

            SendMessageToChild(ViewType.PauseMenuEquipSplat, ActorTabVisitedMessageKey, 
                new Dictionary<string, object> { { TargetActorMessageStateKey, targetActor } });
            SendMessageToChild(ViewType.PauseMenuEquipNavigationPanel, ActorTabVisitedMessageKey,
                new Dictionary<string, object> { { TargetActorMessageStateKey, targetActor } });
            // The selection panel receives null instead of a dictionary, so no actor reaches it.
            SendMessageToChild(ViewType.PauseMenuEquipSelectionPanel, ActorTabVisitedMessageKey, null);
        }
    }

    private void CreateActorTabs()
    {
        if( m_actorButtonContainer == null)
        {
            return;
        }
        // Clearing earlier runtime tabs first keeps repeated Prepare calls from stacking duplicate
        // tabs.
        DestroyRuntimeNavElements();

        var activeActors = GameUtils.PartyMembers.GetActivePartyActors();

        foreach(var actor in activeActors)
        {
            CreateActorTab(actor);
        }

        // The override is applied only after the loop, so every created tab receives it.
        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.DefaultSingleRowNavigation);
    }

    private void CreateActorTab(Actor actor)
    {
        var actorNavElement = Instantiate(m_actorButtonPrefab);
        actorNavElement.transform.SetParent(m_actorButtonContainer);
        actorNavElement.transform.localScale = Vector3.one;
        actorNavElement.GetComponentInChildren<TextMeshProUGUI>().text = actor.Name;
        actorNavElement.OverrideId(actor.ID);
        AddRuntimeNavElement(actorNavElement);
        // The visited and pressed handlers find the actor through this key.
        actorNavElement.SetState(ActorTabStateKey, actor);
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        // Passes true to stop propagation whatever the caller supplied.
        base.OnBackPressed(view, true);
        if (view.ViewType == ViewType.PauseMenuEquipNavigationPanel)
        {
            SetNavigationLastVisited();
        }
        else
        {
            RefreshParentView();
            Hide();
        }
    }

}
