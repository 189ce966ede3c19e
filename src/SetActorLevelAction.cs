/*
 * Sets a fixed level on the actor fetched or created from its data, then recalculates its
 * persistent stats, filling them to maximum when m_fullStatsToMax is set.
 */
using UnityEngine;

public class SetActorLevelAction : SingleChoiceAction
{
    [SerializeField] private ActorData m_target = default;
    [SerializeField] private int m_level = default;
    [SerializeField] private bool m_fullStatsToMax = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Actor target = EntityManager.Instance.GetOrCreateActor(m_target);

        if (target != null)
        {
            target.SetLevel(m_level);
            // Runs after SetLevel so the stat update sees the new level.
            target.PersistentStats.UpdateStats(target, m_fullStatsToMax);
        }
        else
        {
            // Nothing to do here - Invalid data setup
        }
        
        FinishAction();
    }
}
