/*
 * Event action that asks the active battle to run a turn with the configured ally id, then
 * finishes; with no battle state or battle it only finishes.
 */
using UnityEngine;

public class RunBattleTurn : SingleChoiceAction
{
    /// <summary>
    /// Passed unchanged to RunTurn; SetAutoRunTurns passes an empty string in the same argument.
    /// </summary>
    [SerializeField] private string m_forceStartAllyId; 
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState  = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        
        if (currentState is not null)
        {
            if (currentState.CurrentBattle != null)
            {
                currentState.CurrentBattle.RunTurn(m_forceStartAllyId);
            }
        }
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
