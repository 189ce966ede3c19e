/*
 * Party morale HUD with up to four icon slots, filled from the active party in order. Each slot
 * shows the actor's costume portrait, an icon for the range the actor's current morale falls in,
 * and the actor ID that SetMoraleIconVisible searches by. Setup builds the range-to-sprite lookup,
 * and the slots are redrawn whenever the party changes or a subscribed actor's morale changes,
 * with subscriptions rebuilt so only active actors are listened to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoraleView : BaseView
{
    [SerializeField]
    private List<MoraleIcon> m_iconReferences;
    [SerializeField]
    private List<MoraleRangeIcon> m_iconsDescriptors;
    [SerializeField]
    private List<MoraleRangeDescriptor> m_moraleRangeDescriptors;

    private Dictionary<EMoraleRange, Vector2Int> m_moraleRangeDescriptorsDic;

    [SerializeField]
    private GameObject m_iconsContainer;

    private Dictionary<EMoraleRange, Sprite> m_iconsDescriptorsDic;

    public override ViewType ViewType => ViewType.MoraleHud;

    private void Awake()
    {
        // Removing first ensures this handler is attached only once to the party change event.
        GameUtils.PartyMembers.OnPartyMemberChanged -= HandlePartyMemberChanged;
        GameUtils.PartyMembers.OnPartyMemberChanged += HandlePartyMemberChanged;
    }

    public void SetMoraleIconVisible(string id, bool visible)
    {
        // Find returns null when no slot holds the ID, and the Unity object check then skips the
        // call.
        var moraleIcon = m_iconReferences.Find(x => x.ActorID.Equals(id));

        if(moraleIcon) {
            moraleIcon.gameObject.SetActive(visible);
        }
    }

    public void SetIconContainerVisible(bool visible)
    {
        m_iconsContainer.gameObject.SetActive(visible);
    }

    public void UpdateMoraleIcons()
    {
        var partyActors = GameUtils.PartyMembers.GetActivePartyActors();
        // The slot count is capped at four, so m_iconReferences needs at least four entries; with
        // six active actors only the first four get slots, and with two actors slots 2 and 3 are
        // hidden and their IDs cleared.
        int activeCount = Mathf.Min(partyActors.Count, 4);

        for(int i = 0; i < activeCount; ++i) {
            var actor = partyActors[i];

            //Set profile from actor costume
            if(actor.CostumeData.MoraleHudIcon != null) {
                // A null portrait leaves whatever image the slot already had.
                m_iconReferences[i].SetActorImage(actor.CostumeData.MoraleHudIcon);
            }

            //Set current morale icon
            var icon = GetMoraleIcon(actor.PersistentStats.CurrentMorale);
            m_iconReferences[i].SetMoraleIcon(icon);

            //Set actor ID
            m_iconReferences[i].SetActorID(actor.ID);

            //Enable UI
            m_iconReferences[i].gameObject.SetActive(true);
        }

        for(int i = activeCount; i < 4; ++i) {
            //Disable unused UI elements
            m_iconReferences[i].gameObject.SetActive(false);
            m_iconReferences[i].SetActorID(string.Empty);
        }
    }

    public void UpdateStatSubscriptions()
    {
        //Remove subscription to all characters
        var allPartyActors = GameUtils.PartyMembers.GetAllPartyActors();
        // Detaching from every party actor before attaching to the active ones stops inactive
        // actors from triggering redraws and keeps repeated calls from stacking handlers on actors
        // that appear in both lists.
        foreach(var actor in allPartyActors) {
            actor.PersistentStats.OnStatsModified -= HandleStatModified;
        }

        //Add subscription only to active characters
        var activePartyActors = GameUtils.PartyMembers.GetActivePartyActors();
        foreach(var actor in activePartyActors) {
            actor.PersistentStats.OnStatsModified += HandleStatModified;
        }
    }

    private void HandlePartyMemberChanged()
    {
        UpdateStatSubscriptions();
        UpdateMoraleIcons();
    }

    private void HandleStatModified(string statID, int previousValue, int newValue)
    {
        // Only the morale stat triggers a redraw, and it redraws all slots, not just the changed
        // actor.
        if(statID == "morale") {
            UpdateMoraleIcons();
        }
    }

    private Sprite GetMoraleIcon(int morale)
    {
        // The first descriptor whose range contains the morale wins, so overlapping ranges resolve
        // by list order; if none match, the first configured icon is used, which requires
        // m_iconsDescriptors to be non-empty.
        foreach(var moraleDescriptor in m_moraleRangeDescriptors) {
            if(moraleDescriptor.IsInRange(morale)) {
                return GetIcon(moraleDescriptor.RangeType);
            }
        }
        return m_iconsDescriptors[0].Icon;
    }

    private Sprite GetIcon(EMoraleRange moraleRange)
    {
        if(m_iconsDescriptorsDic.ContainsKey(moraleRange)) {
            return m_iconsDescriptorsDic[moraleRange];
        }
        return null;
    }

    public override void Setup(BaseView parentView = null)
    {
        base.Setup(parentView);

        //Update Morale icon descriptors
        m_iconsDescriptorsDic = new Dictionary<EMoraleRange, Sprite>();
        foreach(var iconDescriptor in m_iconsDescriptors) {
            // Dictionary.Add throws if two descriptors share a range type, so each range may be
            // configured only once.
            m_iconsDescriptorsDic.Add(iconDescriptor.RangeType, iconDescriptor.Icon);
        }

        //Update Morale range descriptors
        m_moraleRangeDescriptorsDic = new Dictionary<EMoraleRange, Vector2Int>();
        foreach(var moraleRangeDescriptor in m_moraleRangeDescriptors) {
            m_moraleRangeDescriptorsDic.Add(moraleRangeDescriptor.RangeType, moraleRangeDescriptor.Range);
        }

        //Disable icon references initially
        foreach(var icon in m_iconReferences) {
            icon.gameObject.SetActive(false);
        }
    }

    public override void Prepare()
    {
        // Subscriptions are rebuilt before the icons are drawn each time the view is prepared.
        UpdateStatSubscriptions();
        UpdateMoraleIcons();
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);

        //Disable icon references
        foreach(var icon in m_iconReferences) {
            icon.gameObject.SetActive(false);
        }
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {

    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {

    }

    public override void Refresh()
    {
    }
}
