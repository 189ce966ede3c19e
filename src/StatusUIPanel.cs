/*
 * Displays one actor's status. InitializeStatusPanel stores the actor and then calls
 * UpdateMenuInfo. UpdateMenuInfo passes the actor to the stats handler and rebuilds the stats
 * container with one prefab row per persistent stat. The handler, container and prefab are each
 * checked before use, so unassigned ones are skipped.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class StatusUIPanel : BaseView
{
    [SerializeField]
    private TextMeshProUGUI m_bioDescription;

    [SerializeField]
    private UIActorStatsHandler m_actorStats;

    [SerializeField]
    private UISingleActorStat m_singleStatPrefab;

    [SerializeField]
    private RectTransform m_statsContainer;

    private Actor m_actor;

    #region getters and setters

    public TextMeshProUGUI BioDescription => m_bioDescription;
    public UIActorStatsHandler ActorStats => m_actorStats;
    public UISingleActorStat SingleStatPrefab => m_singleStatPrefab;
    public RectTransform StatsContainer => m_statsContainer;
    public Actor Actor { get { return m_actor; } set { m_actor = value; } }

    #endregion

    public void InitializeStatusPanel(Actor actor)
    {

        m_actor = actor;

        UpdateMenuInfo();

    }

    /// <summary>
    /// The actor must be set first; otherwise reading PersistentStats fails whenever the container
    /// and prefab are assigned.
    /// </summary>
    public void UpdateMenuInfo()
    {
        if (ActorStats)
        {
            ActorStats.SetButtonInfo(m_actor);
        }

        if(BioDescription)
        {
        }

        if (StatsContainer)
        {
            // Clears the rows from any earlier call so repeated updates don't accumulate
            // duplicates.
            StatsContainer.DestroyAllChildren();

            if (SingleStatPrefab)
            {
                // Call order fixes the row order: five rows, agility first and morale last.
                CreateSingleStat("agility", m_actor.PersistentStats.CurrentAgility.ToString());
                CreateSingleStat("attack", m_actor.PersistentStats.CurrentAttack.ToString());
                CreateSingleStat("defense", m_actor.PersistentStats.CurrentDefense.ToString());
                CreateSingleStat("luck", m_actor.PersistentStats.CurrentLuck.ToString());
                CreateSingleStat("morale", m_actor.PersistentStats.CurrentMorale.ToString());
            }
        }

    }

    private void CreateSingleStat(string statName, string statValue)
    {
        UISingleActorStat stat = Instantiate(SingleStatPrefab);

        // SetParent keeps world position by default, which can alter local scale, so scale is
        // reset below.
        stat.transform.SetParent( StatsContainer );

        stat.transform.localScale = Vector3.one;

        stat.SetStat(statName, statValue);
    }


    #region base view

    /// <summary>
    /// The enum's zero value.
    /// </summary>
    public override ViewType ViewType => default(ViewType);
    public override void Refresh() { }
    public override void Prepare()
    {
    }
    public override void Show()
    {
    }

    public override void Hide()
    {
    }

    public override void HandleNavElementMessage(Dictionary<string, object> navElementState)
    {
    }

    public override void OnNavElementVisited(Dictionary<string, object> navElementState)
    {

    }

    #endregion



}
