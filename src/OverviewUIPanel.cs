/*
 * Pause-menu party overview that fills m_partyContainer with one stats panel per active party
 * actor, rebuilt from scratch on both Prepare and Refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverviewUIPanel : BaseView {
    [SerializeField]
    private RectTransform m_partyContainer;
    [SerializeField]
    private UIActorStatsHandler m_actorStatsPrefab;

    public RectTransform PartyContainer => m_partyContainer;

    public override ViewType ViewType => ViewType.PauseMenuOverview;

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState) {
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState) {
    }

    public override void Prepare() {
        CreatePartyMemberElements();
    }

    public override void Refresh() {
        CreatePartyMemberElements();
    }

    private void CreatePartyMemberElements() {
        // Without a container nothing is built; otherwise all existing children are destroyed
        // first so a refresh replaces the panels instead of adding to them.
        if(m_partyContainer == null) {
            return;
        }

        m_partyContainer.DestroyAllChildren();
        var actorList = GameUtils.PartyMembers.GetActivePartyActors();

        //Create all party member ui panel
        for(int i = 0; i < actorList.Count; ++i) {
            var actorStatsPanel = Instantiate(m_actorStatsPrefab);
            actorStatsPanel.transform.SetParent(m_partyContainer);
            actorStatsPanel.transform.localScale = Vector3.one;
            // Panels follow the order of the active party list.
            actorStatsPanel.RefreshStats(actorList[i]);
        }
    }

    public override void Show() {
        gameObject.SetActive(true);
    }

    public override void Hide() {
        gameObject.SetActive(false);
    }
}
