/*
 * Statement action that waits for the battle's pause state to reach the configured value. Each
 * OnPauseBattle event is compared with m_waitForPausedValue; a match sets the option result to
 * "True" and finishes. An event with the other value is ignored and the action keeps waiting. If
 * the battle finishes first, the result is "False".
 */
using UnityEngine;

public class WaitForBattlePaused : StatementAction
{
    [SerializeField]
    [Header ("If this value is false will wait for an unpause")]
    private bool m_waitForPausedValue;
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState is null  || currentState.CurrentBattle == null)
        {
            // The base FinishAction is used because nothing is subscribed yet, and the override
            // would dereference the missing state or battle.
            base.FinishAction();
            return;
        }
        
        currentState.CurrentBattle.OnPauseBattle += CheckBattlePaused;
        currentState.CurrentBattle.OnBattleFinish += OnBattleFinish;
    }

    private void OnBattleFinish(bool finish)
    {
        // Reads the state by its enum key and checks CurrentBattle before detaching, then sets
        // "False" and finishes through the base class rather than the unchecked override.
        var battleState = MonoSingleton<GameStateManager>.Instance.GetState<BattleState>(GameStateManager.EGameState.BattleState);
        
        if (battleState.CurrentBattle != null)
        {
            battleState.CurrentBattle.OnPauseBattle -= CheckBattlePaused;
            battleState.CurrentBattle.OnBattleFinish -= OnBattleFinish;
        }

        SetOptionResult(false.ToString());
        base.FinishAction();
    }

    private void Result(bool result)
    {
        SetOptionResult(result.ToString());
        FinishAction();        
    }
    
    
    public void CheckBattlePaused(bool paused)
    {
        // Together the two branches pass exactly when paused equals m_waitForPausedValue; e.g.
        // while waiting for false, a true event is ignored and a later false finishes.
        if (m_waitForPausedValue == true && paused)
        {
            Result (true);
        }
        else if (m_waitForPausedValue == false && paused == false)
        {
            Result(true);
        }
    }
    
    public override void FinishAction()
    {
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        currentState.CurrentBattle.OnPauseBattle -= CheckBattlePaused;
        currentState.CurrentBattle.OnBattleFinish -= OnBattleFinish;
        base.FinishAction();        
    }
}
