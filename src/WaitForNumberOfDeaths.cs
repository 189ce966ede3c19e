/*
 * Statement action that waits until enough battle actors are dead. On each turn start or turn end,
 * as m_checkAtTurnStarted picks, it counts the dead actors in BattleActorsList. It can count only
 * AI-controlled actors or only the others, and it finishes with "True" once the count reaches
 * m_deathsCount. A battle that ends first gives "False".
 */
using UnityEngine;


public class WaitForNumberOfDeaths : StatementAction
{
    [SerializeField] private int m_deathsCount;
    [SerializeField] private bool m_checkAtTurnStarted;
    [SerializeField] private bool m_onlyEnemies;
    [SerializeField] private bool m_onlyAllies;

    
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

        if (m_checkAtTurnStarted)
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
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        // The count is rebuilt from zero on every check, so an actor counts only while IsDead is
        // true at that moment.
        int deathCounter = 0;
        
        foreach (BattleActor battleActor in currentState.CurrentBattle.BattleActorsList)
        {
            if (CheckCondition(battleActor) == true)
            {
                deathCounter++;
            }
        }
        
        // Example: with m_deathsCount 2 and three matching dead actors, the check passes; a
        // setting of 0 or less passes on the first check.
        if (deathCounter >= m_deathsCount)
        {
            Result(true);
        }
    }

    private bool CheckCondition(BattleActor actor)
    {
        // m_onlyEnemies is tested first, so with both flags set only AI-controlled dead actors
        // count; with neither flag, every dead actor counts.
        if (m_onlyEnemies)
        {
            return actor.Data.IsAIController && actor.Stats.IsDead;
        }
        else if (m_onlyAllies)
        {
            return actor.Data.IsAIController == false && actor.Stats.IsDead;
        }
        return actor.Stats.IsDead;
    }
    
    public override void FinishAction()
    {
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (m_checkAtTurnStarted)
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
