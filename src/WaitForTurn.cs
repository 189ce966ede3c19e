/*
 * Statement action that waits for a specific battle turn number, checked when turns start or when
 * they finish, as m_checkAtStart picks. An exact match sets the option result to "True"; if the
 * battle finishes first, the result is "False". FinishAction detaches the turn event named by
 * m_checkAtStart.
 */
using UnityEngine;


public class WaitForTurn: StatementAction
{
    [SerializeField] private int m_targetTurn;
    [SerializeField] private bool m_checkAtStart;
    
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

        if (m_checkAtStart)
        {
            currentState.CurrentBattle.OnTurnStarted += OnTurnCheck;
            currentState.CurrentBattle.OnBattleFinish += OnBattleFinish;
        }
        else
        {
            currentState.CurrentBattle.OnTurnFinished += OnTurnCheck;
            currentState.CurrentBattle.OnBattleFinish += OnBattleFinish;
        }
    }

    private void OnBattleFinish(bool finish)
    {
        // Reads the state by its enum key and checks CurrentBattle before detaching both turn
        // events and the finish handler, then sets "False" and finishes through the base class,
        // bypassing the override.
        var battleState = MonoSingleton<GameStateManager>.Instance.GetState<BattleState>(GameStateManager.EGameState.BattleState);
        
        if (battleState.CurrentBattle != null)
        {
            battleState.CurrentBattle.OnTurnStarted -= OnTurnCheck;
            battleState.CurrentBattle.OnTurnFinished -= OnTurnCheck;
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
    
    private void OnTurnCheck(int turn)
    {
        // Only equality passes: if the target turn has already gone by, e.g. target 3 while turn 5
        // runs, no later turn matches, and only the battle's end finishes the action.
        if (turn == m_targetTurn)
        {
            Result(true);
        }
    }
    
    public override void FinishAction()
    {
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (m_checkAtStart)
        {
            currentState.CurrentBattle.OnTurnStarted -= OnTurnCheck;
        }
        else
        {
            currentState.CurrentBattle.OnTurnFinished -= OnTurnCheck;
        }
        currentState.CurrentBattle.OnBattleFinish -= OnBattleFinish;
        base.FinishAction();
    }
}
