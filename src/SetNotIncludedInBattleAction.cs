/*
 * Event action that marks a field actor as left out of battles or included again. The actor comes
 * from EntityManager, which may create it, so no battle needs to be running. A null actor is
 * skipped and the action finishes either way.
 */
using UnityEngine;

public class SetNotIncludedInBattleAction : SingleChoiceAction
{
    [SerializeField]
    [Header ("Target actor")]
    private ActorData m_targetActor;
    
    [SerializeField]
    [Header ("If true Actor won't appear in battle")]
    private bool m_notIncludedInBattle = true;
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        Actor actorInField = MonoSingleton<EntityManager>.Instance.GetOrCreateActor(m_targetActor);

        if (actorInField != null)
        {
            actorInField.SetNotIncludedInBattle(m_notIncludedInBattle);
        }
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
