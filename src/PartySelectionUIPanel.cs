/*
 * Lists up to four active party members as navigable stat cards and applies a previously chosen
 * item or ability to whichever member the player picks. HandleMessage stores the choice from an
 * "element-selected" message, and HandleNavElementMessage later routes the picked actor to
 * ApplyItemToActor or CastAbilityOnActor. Prepare rebuilds the cards each time it runs, and Show
 * then focuses the default card. Results go back through the portal callback: refresh-item after
 * an item use, last-visited on back.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;

public class PartySelectionUIPanel : BaseView
{

    #region Constants

    /// <summary>
    /// The element-selected name is received in HandleMessage; the last-visited and refresh-item
    /// names are sent back through ExecutePortalCallback.
    /// </summary>
    private const string ElementSelectedMessageKey = "element-selected";
    private const string LastVisitedMessageKey = "last-visited";
    private const string RefreshListMessageKey = "refresh-list";
    private const string RefreshItemMessageKey = "refresh-item";

    #endregion

    #region Constants - Message Data Keys

    private const string NavigationTypeMessageDataKey = "navigation-type";
    private const string ConsumedItemMessageDataKey = "consumed-item";

    #endregion

    #region Constants - State Keys

    /// <summary>
    /// The item, ability and source-actor keys are read from incoming message data; the actor key
    /// is stored on each card by CreateNavigationItem and read back on selection.
    /// </summary>
    private const string ItemPanelItemStateKey = "item";     
    private const string TargetActorStateKey = "actor"; 
    private const string SourceActorStateKey = "source-actor";  
    private const string AbilitySelectedStateKey = "ability";  

    #endregion

    #region Unity Fields  

    [SerializeField] private RectTransform m_partyContainer;
    [SerializeField] private UIActorStatsHandler m_actorStatPrefab;
   
    #endregion

    #region Private  

    /// <summary>
    /// The pending choice set by HandleMessage. If both the item and the ability are set,
    /// HandleNavElementMessage uses the item. Hide clears these two but leaves m_sourceActor.
    /// </summary>
    private Item m_selectedItem;  
    private AbilityEffectData m_selectedAbility;
    private Actor m_sourceActor;  

    #endregion

    #region Properties  

    public RectTransform PartyContainer
    {
        get { return m_partyContainer; }  
    }

    public override ViewType ViewType
    {
        get
        {
            return ViewType.PauseMenuPartySelection;
        }
    }

    #endregion  

    #region Overridden Methods  

    public override void Prepare()
    {
        // Without a container there is nowhere to parent cards, so the existing list is left as it
        // is.
        if (m_partyContainer == null)
        {
            return;
        }

        //Obtain Current Party
        //Populate List
        //Handle LayoutRebuilds
         
        DestroyRuntimeNavElements();
        
        List<Actor> partyActors = GameUtils.PartyMembers.GetActivePartyActors();
        
        int partyCount = partyActors.Count;

        // Caps the list at four cards. With six active members, only the first four in list order
        // get cards. An empty party gives no cards.
        for (int i = 0; i < Mathf.Min(partyCount, 4); i++)
        {
            CreateNavigationItem(partyActors[i]);
        }

        // Navigation links are applied after every card exists, so each element is linked against
        // the full row.
        ApplyNavigationOverrideToRuntimeNavElements((targetNavElement, index, items) => { NavigationTemplates.DefaultSingleRowNavigation(targetNavElement, index, items); });

    }

        private void CreateNavigationItem(Actor actor)
    {
        // SetParent keeps the world transform by default, so the local scale is reset to one
        // afterwards. The card's nav id is set to the actor ID, which lets
        // AccessNavElement(actor.ID) find it later for stat refreshes.
        UIActorStatsHandler actorStatItem = Instantiate(m_actorStatPrefab);

        actorStatItem.transform.SetParent(m_partyContainer);
        actorStatItem.transform.localScale = Vector3.one;

        actorStatItem.SetButtonInfo(actor);

        UINavElement navigationElement = actorStatItem.GetComponent<UINavElement>();

        navigationElement.OverrideId(actor.ID);

        AddRuntimeNavElement(navigationElement); 

        navigationElement.SetState(TargetActorStateKey, actor);

    }

    public override void Show() 
    {
        // Relies on Prepare having built the runtime cards.
        SetNavigationDefaultOnRuntimeElement(); 
        this.gameObject.SetActive(true); 
    }

    public override void Hide()
    {
        m_selectedItem = null;
        m_selectedAbility = null;

        // The portal callback is destroyed here, which is why OnBackPressed executes it before
        // calling Hide.
        DestroyPortalCallback();

        this.gameObject.SetActive(false);

    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
        //Will Handle Selection of the Nav Element
        if (navElementState.ContainsKey(TargetActorStateKey))
        {
            // The as cast yields null if the state holds something other than an Actor.
            Actor selectedActor = navElementState[TargetActorStateKey] as Actor;

            if (m_selectedItem != null)
            {
                ApplyItemToActor(selectedActor);
            }
            else if (m_selectedAbility != null)
            {
                CastAbilityOnActor(selectedActor);
            }
        }

    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {
    }

    public override void Refresh()
    {
    }

    public override void HandleMessage(string message, Dictionary<string, object> messageData, bool stopPropagation = false)
    {
        base.HandleMessage(message, messageData, stopPropagation);
         

        //Setting up item or ability to use
        if (message == ElementSelectedMessageKey)
        {
            // The item key is checked first. An ability is stored only when both the ability and
            // source-actor keys are present; otherwise nothing changes.
            if (messageData.ContainsKey(ItemPanelItemStateKey))
            {
                m_selectedItem = messageData[ItemPanelItemStateKey] as Item;
            }
            else if (messageData.ContainsKey(AbilitySelectedStateKey) && messageData.ContainsKey(SourceActorStateKey))
            {
                m_sourceActor = messageData[SourceActorStateKey] as Actor;

                m_selectedAbility = messageData[AbilitySelectedStateKey] as AbilityEffectData;
            }
        }

    }

    public override void OnBackPressed(BaseView view, bool stopPropagation = false)
    {
        // Always passes true for stopPropagation, whatever the caller gave.
        base.OnBackPressed(view, true);

        // Runs before Hide because Hide destroys the callback.
        ExecutePortalCallback(PartySelectionUIPanel.LastVisitedMessageKey, null);

        Hide();
     }

    #endregion

    #region Private Methods
    
    private void ApplyItemToActor(Actor actor)
    { 
        if (m_selectedItem == null)
        {
            return;
        }
        
        // Nothing happens if the inventory holds none of this item.
        if (GameUtils.Inventory.GetAmount(m_selectedItem.Data) <= 0)
        {
            return;
        }
        
        if (AbilityEffectWorld.CheckCastRequirement(actor, m_selectedItem.Data.ItemAbility) == false)
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");
            return; 
        }

        //Handles all the applying logic here
        AbilityEffectWorld.CastAbility(actor, actor, m_selectedItem.Data.ItemAbility);

        //Save Instance Data 
        ItemData consumedItemData = m_selectedItem.Data;

        //Consume Item From Inventory
        GameUtils.Inventory.Consume(m_selectedItem.Data);

        //Check if you have any more of this iten from inventory
        int remainingSize = GameUtils.Inventory.GetAmount(consumedItemData);

        MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");

        // With 3 of an item, 2 remain after Consume, so the card is refreshed and refresh-item
        // carries the item. With 1, none remain, so refresh-item is sent without data and the
        // panel closes.
        if (remainingSize > 0)
        {
            //Refresh Actors Stats
            UINavElement element = AccessNavElement(actor.ID);

            // If no card carries this actor's id, neither the stats nor the item list are
            // refreshed.
            if (element != null)
            {
                element.GetComponent<UIActorStatsHandler>().RefreshStats(actor);

                //Refresh Item List
                var messageData = new Dictionary<string, object>();

                messageData.Add(ConsumedItemMessageDataKey, m_selectedItem);

                ExecutePortalCallback(RefreshItemMessageKey, messageData);
            }

        }
        else
        { 
            //Want to force update the navigation
            ExecutePortalCallback(RefreshItemMessageKey, null);

            //Close Party Menu
            Hide();

        }
    }

    private void CastAbilityOnActor(Actor targetActor)
    {
        if (m_selectedAbility == null || m_sourceActor == null)
        { 
            return;
        }
        
        // The requirement is checked against the caster, not the target.
        if (AbilityEffectWorld.CheckCastRequirement(m_sourceActor, m_selectedAbility) == true)
        {
            //Cast The Ability on Target
            AbilityEffectWorld.CastAbility(m_sourceActor, targetActor, m_selectedAbility);

            UINavElement sourceElement = AccessNavElement(m_sourceActor.ID);

            UINavElement targetElement = AccessNavElement(targetActor.ID);

            //Refresh the Source Actor's Stats and Target Actor's 
            if (sourceElement != null && targetElement != null)
            { 
                sourceElement.GetComponent<UIActorStatsHandler>().RefreshStats(m_sourceActor);

                targetElement.GetComponent<UIActorStatsHandler>().RefreshStats(targetActor);

                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Click");
            }

        }
        else
        {
            MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("Menu_Negative");

        }

    }

    #endregion
}
