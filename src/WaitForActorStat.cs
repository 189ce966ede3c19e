/*
 * Statement action that waits until a stat crosses a threshold, either for one actor by id or,
 * when m_checkInAliveActors is set, for any living actor. Checks run on each turn start or turn
 * end, as m_checkAtTurnStarted chooses. The first pass sets the option result to "True" and
 * finishes; if the battle finishes first, the result is "False". FinishAction detaches the turn
 * event named by the same flag, so the subscribe and unsubscribe paths rely on it staying
 * unchanged.
 */
using UnityEngine;


public class WaitForActorStat : StatementAction
{
    [SerializeField] private string m_actorId;
    [SerializeField]
    [Header ("This will override actor id parameter")]
    private bool m_checkInAliveActors;
    [SerializeField] private string m_targetStatID;
    [SerializeField] private int m_quantity;
    [SerializeField] private bool m_checkAtTurnStarted;
    [SerializeField] private bool m_lessThan;
    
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

    private void Result(bool result)
    {
        SetOptionResult(result.ToString());
        FinishAction();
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
    
    private void OnTurnCheck(int turn)
    {
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (m_checkInAliveActors)
        {
            foreach (BattleActor battleActor in currentState.CurrentBattle.BattleActorsAlive)
            {
                if (CheckCondition(battleActor) == true)
                {
                    Result(true);
                    // Stops the scan after the first match, because Result has already finished
                    // the action, and another match would set the result and finish a second time.
                    break;
                }
            }
        }
        else
        {
            BattleActor targetActor = currentState.CurrentBattle.GetBattleActor(m_actorId);

            if (targetActor != null)
            {
                if (CheckCondition(targetActor) == true)
                {
                    Result(true);
                }
            }
            else
            {
                // A missing actor is logged on every check and the action keeps waiting.
                GameUtils.SafeLog($"Target actor with Id {m_actorId} doesn't exist");
            }
        }
    }

    private bool CheckCondition(BattleActor actor)
    {
        // A stat value of -1 fails both tests. Example: with m_quantity 10 and m_lessThan set, 7
        // or 10 passes; without it, 10 or 12 passes. Both comparisons include equality.
        int statValue = actor.Stats.GetStatValue(m_targetStatID);

        if (m_lessThan)
        {
            return statValue != -1 && statValue <= m_quantity;
        }
        else
        {
            return statValue != -1 && statValue >= m_quantity;
        }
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
