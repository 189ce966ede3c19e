/*
 * Shows the skills of one party member as a grid and starts using a skill outside battle. The
 * parent tab view sends "tab-hovered" to rebuild the grid for an actor, and "tab-pressed" to
 * remember that actor and move focus into the grid. Visiting a skill shows it in the description
 * panel. Pressing a skill that can be used in the world opens the party selection view with the
 * skill and its user; when that view sends "last-visited" back, focus returns to the last skill
 * visited.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillsNavigationPanelView : BaseView
{
    private const string AbilitySelectedStateKey = "ability";
    private const string SourceActorStateKey = "source-actor";
    private const string LastVisitedMessageKey = "last-visited";
    private const string TabHoveredMessageKey = "tab-hovered";
    private const string TabPressedMessageKey = "tab-pressed";
    private const string ElementSelectedMessageKey = "element-selected";
    private const string ActorTabMessageDataKey = "actor-tab";

    [SerializeField]
    private RectTransform m_elementsContainer;

    [SerializeField]
    private UISkillsInventoryItem m_skillItemPrefab;

    [SerializeField]
    private UISkillsInventoryItem m_skillDescription;

    /// <summary>
    /// Null until a tab press sets it; hovering another tab rebuilds the grid but leaves this value
    /// unchanged.
    /// </summary>
    private Actor m_sourceActor;

    public override ViewType ViewType
    {
        get
        {
            return ViewType.PauseMenuSkillsNavigationPanel;
        }
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        
        // True only when the pressed element carries an ability whose CanUseInWorld is set.
        var validSkill = navElementState.ContainsKey(AbilitySelectedStateKey) &&  (navElementState[AbilitySelectedStateKey] as AbilityEffectData).CanUseInWorld;
        if (validSkill && m_sourceActor != null)
        {
            // The ability and source actor travel to the party selection view under "ability" and
            // "source-actor", and HandlePortal receives that view's reply.
            OpenPortal(ViewType.PauseMenuPartySelection, ElementSelectedMessageKey, new Dictionary<string, object>
            {
                { AbilitySelectedStateKey, navElementState[AbilitySelectedStateKey] as AbilityEffectData},
                { SourceActorStateKey, m_sourceActor}
            }, HandlePortal);
        }
    }

    private void HandlePortal(string message, Dictionary<string, object> messageData)
    {
        // Any other reply from the portal is ignored.
        if(message == LastVisitedMessageKey)
        {
            SetNavigationLastVisited();
        }
    }

    public override void Hide()
    {
        
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
        if (navElementState != null && navElementState.ContainsKey(AbilitySelectedStateKey))
        {
            var selectedAbilityEffectData = (navElementState[AbilitySelectedStateKey] as AbilityEffectData);
            m_skillDescription.SetSkill(selectedAbilityEffectData);
        }
    }

    public override void Prepare()
    {
        
    }

    public override void Refresh()
    {
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void HandleMessage(string message, Dictionary<string, object> messageData, bool stopPropagation = false)
    {
        base.HandleMessage(message, messageData, stopPropagation);
        // "actor-tab" matches the key SkillsUIPanel uses when it broadcasts tab messages.
        if (message == TabHoveredMessageKey && messageData.ContainsKey(ActorTabMessageDataKey))
        {
            var actor = (messageData[ActorTabMessageDataKey] as Actor);
            CreateNavigationItems(actor);
        }

        // A tab press is ignored when HasRuntimeNavElements is false.
        if (message == TabPressedMessageKey && HasRuntimeNavElements && messageData.ContainsKey(ActorTabMessageDataKey))
        {
            m_sourceActor = (messageData[ActorTabMessageDataKey] as Actor);
            SetNavigationDefaultOnRuntimeElement();
        }
    }

    private void CreateNavigationItems(Actor actor)
    {
        if (m_elementsContainer == null)
            return;

        if (m_skillItemPrefab == null)
            return;

        // Earlier items are destroyed first, so hovering tabs again and again does not pile up
        // skill items.
        DestroyRuntimeNavElements();

        var count = actor.AbilitiesUnlocked.Count;
        for (int i = 0; i < count; i++)
        {
            CreateInventoryItem(actor.AbilitiesUnlocked[i]);
        }

        // The 2x2 matrix navigation is applied once, after every item has been added.
        ApplyNavigationOverrideToRuntimeNavElements(NavigationTemplates.Default2x2MatrixNavigation);
    }

    private void CreateInventoryItem(AbilityEffectData ability)
    {
        var item = Instantiate(m_skillItemPrefab);
        // SetParent keeps world scale by default, so the local scale is reset to one afterward.
        item.transform.SetParent(m_elementsContainer);
        item.transform.localScale = Vector3.one;
        item.SetSkill(ability);
        var navElement = item.GetComponent<UINavElement>();
        // The element ID becomes the ability ID, and the AbilityEffectData stored next to it is
        // what the press and visit handlers read back.
        navElement.OverrideId(ability.ID);
        AddRuntimeNavElement(navElement);
        navElement.SetState(AbilitySelectedStateKey, ability);
    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        base.OnBackPressed(view, stopPropagation);
        // Hides the description panel that SkillsUIPanel shows on a tab press.
        m_skillDescription.gameObject.SetActive(false);
    }
}
