/*
 * Picks an outgoing option by morale: it computes a morale value, maps it to an EMoraleRange
 * through the configured descriptors, and sets that range's name as the option result before
 * finishing. The first configured source wins, checked in order: a single target actor, the active
 * party's average, the active party's sum, then the average over a listed set of actors. If no
 * source is configured, the action neither sets a result nor finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChoiceWithMoraleAction : MultipleChoiceAction
{
    /// <summary>
    /// Checked in list order: the first descriptor whose range contains the value decides, and the
    /// first entry is also the fallback, so the list must not be empty.
    /// </summary>
    [SerializeField] List<MoraleRangeDescriptor> m_moraleRangeDescriptors;
    
    [Header("These options admite only ONE posibility, do not mark or use 2")]
    [SerializeField] private ActorData m_actorTarget;
    [SerializeField] private bool m_checkWithPartyAverage;
    [SerializeField] private bool m_checkWithPartySum;
    [SerializeField] private List<ActorData> m_actorTargetsAverage; 
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        if(m_actorTarget != null)
        {
            HandleActorCase(m_actorTarget);
        }
        else if(m_checkWithPartyAverage)
        {
            HandleAverageCase();
        }
        else if(m_checkWithPartySum)
        {
            HandlePartySumCase();
        }
        else if(m_actorTargetsAverage != null && m_actorTargetsAverage.Count > 0)
        {
            HandlePartyAverageSpecificTargets();
        }
    }

    // Handle the case for a single actor_target current morale
    private void HandleActorCase(ActorData actorData)
    {
        // Get actor instance and its morale
        var actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(actorData);

        // If the actor cannot be resolved, the action finishes without setting an option result.
        if(actor != null)
        {
            int morale = actor.PersistentStats.CurrentMorale;
            EMoraleRange rangeType = GetMoraleRange(morale);
            OnMessageFinish(rangeType.ToString());
        }
        else
        {
            FinishAction();
        }
    }

    // Handle the case for average morale calculation
    private void HandleAverageCase()
    {
        var actors = GameUtils.PartyMembers.GetActivePartyActors();
        int totalMorale = 0;

        foreach(var actor in actors)
        {
            totalMorale += actor.PersistentStats.CurrentMorale;
        }

        // Rounded to the nearest integer; for example, morales 50, 55 and 56 total 161, 161 / 3 =
        // 53.67, and rounding gives 54.
        int averageMorale = Mathf.RoundToInt((float)totalMorale / actors.Count);
        EMoraleRange rangeType = GetMoraleRange(averageMorale);
        OnMessageFinish(rangeType.ToString());
    }

    //Handle the case for the morale sum
    private void HandlePartySumCase()
    {
        var actors = GameUtils.PartyMembers.GetActivePartyActors();
        int totalMorale = 0;

        foreach(var actor in actors)
        {
            totalMorale += actor.PersistentStats.CurrentMorale;
        }

        // The raw sum is matched against the same descriptors as the averages, so their ranges
        // must cover sum-sized values when this mode is used.
        EMoraleRange rangeType = GetMoraleRange(totalMorale);
        OnMessageFinish(rangeType.ToString());
    }

    // Handle the case for computing average morale with specific target actors
    private void HandlePartyAverageSpecificTargets()
    {
        var actors = new List<Actor>();
        int totalMorale = 0;

        // Get actors from the list of ActorData
        foreach(var actorData in m_actorTargetsAverage)
        {
            var actor = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(actorData);
            if(actor != null)
            {
                actors.Add(actor);
            }
        }

        // Compute average morale
        foreach(var actor in actors)
        {
            totalMorale += actor.PersistentStats.CurrentMorale;
        }

        // With no resolvable targets, the Min range is used instead of a descriptor lookup.
        if(actors.Count > 0)
        {
            int averageMorale = Mathf.RoundToInt((float)totalMorale / actors.Count);
            EMoraleRange rangeType = GetMoraleRange(averageMorale);
            OnMessageFinish(rangeType.ToString());
        }
        else
        {
            OnMessageFinish(EMoraleRange.Min.ToString());
        }
    }

    public void OnMessageFinish(string optionResult)
    {
        SetOptionResult(optionResult);
        FinishAction();
    }

    private EMoraleRange GetMoraleRange(int morale)
    {
        foreach(var range in m_moraleRangeDescriptors)
        {
            if(range.IsInRange(morale))
            {
                return range.RangeType;
            }
        }
        // A value outside every range maps to the first descriptor's type, not to the nearest
        // range.
        return m_moraleRangeDescriptors[0].RangeType; // In case no ranges are matched
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
