/*
 * Statement action that waits for the active battle to finish, then sets its option result to
 * "True" and finishes; with no battle it finishes at once without setting a result.
 */
using UnityEngine;

public class WaitForBattleEnd : StatementAction
{
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState is null  || currentState.CurrentBattle == null)
        {
            base.FinishAction();
            return;
        }
        
        currentState.CurrentBattle.OnBattleFinish += CheckOnBattleFinish;
    }

    private void CheckOnBattleFinish(bool won)
    {
        // The won flag is ignored, so a lost battle also gives "True".
        Result (true);
    }

    private void Result(bool result)
    {
        SetOptionResult(result.ToString());
        FinishAction();        
    }
    
    public override void FinishAction()
    {
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        // Dereferences the current state and battle without checks, so it relies on the battle
        // still being reachable when the finish event fires.
        currentState.CurrentBattle.OnBattleFinish -= CheckOnBattleFinish;
        base.FinishAction();        
    }
}
