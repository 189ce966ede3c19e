/*
 * Lists every party actor as a selectable stats row and lets the player switch each one in or out
 * of the active party. Prepare rebuilds the rows from the party list and stores the actor and its
 * row on each nav element. When a row is submitted, HandleNavElementMessage reads those two values
 * back, flips the actor's active flag and redraws that row.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyUIPanel : BaseView
{
    private const string ActorStateKey = "actor";
    private const string ActorUIStateKey = "actor-ui";

    [Header("Notes ItemContainer")]
    [SerializeField]
    private ItemContainerUIPanel m_itemContainer;

    [SerializeField]
    private UIActorStatsHandler m_itemPrefab;

    public override ViewType ViewType
    {
        get { return ViewType.PauseMenuParty; }
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        // Both keys are written together by CreateActorItem, so a message that lacks either one
        // does not come from a row of this panel and is ignored.
        if(navElementState.ContainsKey(ActorStateKey) && navElementState.ContainsKey(ActorUIStateKey))
        {
            Actor actor = navElementState[ActorStateKey] as Actor;

            // This one actor ID can never be toggled: the player hears a negative cue and nothing
            // changes.
            if (actor.ID == "Rourke")
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");
                return;
            }

            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");

            // The current flag is read and its opposite is written, so submitting the same row
            // twice restores the original party state.
            bool active = GameUtils.PartyMembers.IsActorActive(actor.ID);
            GameUtils.PartyMembers.SetPartyMemberActive(actor.ID, !active);

            // The row stored under ActorUIStateKey is the one that was submitted, so only that row
            // is redrawn.
            UIActorStatsHandler statsHandler = navElementState[ActorUIStateKey] as UIActorStatsHandler;
            statsHandler.RefreshStats(actor);
        }
    }

    public override void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
    }
    
    public override void Prepare()
    {
        // Old rows are removed first so that repeated Prepare calls do not stack duplicate rows.
        DestroyRuntimeNavElements();
        CreatePartyActors();
        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.DefaultSingleColumnNavigation);
    }

    private void CreatePartyActors()
    {
        List<Actor> partyActors = GameUtils.PartyMembers.GetAllPartyActors();
        foreach (Actor actor in partyActors)
        {
            CreateActorItem(actor);
        }
    }

    private void CreateActorItem(Actor actor)
    {
        UIActorStatsHandler item = Instantiate(m_itemPrefab);
        item.transform.SetParent(m_itemContainer.ItemContainer);
        item.transform.localScale = Vector3.one;

        item.SetButtonInfo(actor);

        UINavElement uiNavElement = item.GetComponent<UINavElement>();
        // The actor ID becomes the element's ID, so each party member's row is addressed by that
        // actor ID.
        uiNavElement.OverrideId(actor.ID);
        AddRuntimeNavElement(uiNavElement);
        uiNavElement.SetState(ActorStateKey, actor);
        uiNavElement.SetState(ActorUIStateKey, item);
    }

    public override void Refresh()
    {
    }

    public override void Show()
    {
        this.gameObject.SetActive(true);
        SetNavigationDefaultOnRuntimeElement();
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        // The back press is handled here with propagation stopped, then the parent view is
        // refreshed and this panel hides.
        base.OnBackPressed(view, true);
        RefreshParentView();
        Hide();
    }
}
