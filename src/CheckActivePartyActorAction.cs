/*
 * True/false check on whether an actor is active in the party, which can also pass when the actor
 * merely exists there if m_successWithExistence is set; the result becomes the option result and
 * the action finishes.
 */
using UnityEngine;

public class CheckActivePartyActorAction : StatementAction
{
    [SerializeField] private ActorData m_target = default;
    [SerializeField] private bool m_successWithExistence = default;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        bool passed = GameUtils.PartyMembers.IsActorActive(m_target);

        if (m_successWithExistence && !passed)
        {
            passed = GameUtils.PartyMembers.PartyActorExist(m_target);
        }
        
        Result(passed); 
    }

    public void Result(bool result)
    {
        // bool.ToString yields "True" or "False", matching the two option names StatementAction
        // registers.
        SetOptionResult(result.ToString());
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
