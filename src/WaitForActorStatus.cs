/*
 * Statement action that waits until a battle actor carries a given status effect, checking one
 * actor by id or, with m_checkInAliveActors, every living actor. Checks run on turn start or turn
 * end, as m_checkAtTurnStarted picks. A match sets the option result to "True" and finishes
 * through the override; if the battle finishes first, the result is "False". FinishAction removes
 * the handler from the event that the same flag names.
 */
using UnityEngine;

public class WaitForActorStatus : StatementAction
{
    [SerializeField]
    private string m_actorId;
    [SerializeField]
    [Header ("This will override actor id parameter")]
    private bool m_checkInAliveActors;
    [SerializeField] private ECharacterStatusType m_status;
    [SerializeField] private int m_quantity;
    [SerializeField] private bool m_checkAtTurnStarted;
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState == null || currentState.CurrentBattle == null)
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

        if (m_checkInAliveActors)
        {
            foreach (BattleActor battleActor in currentState.CurrentBattle.BattleActorsAlive)
            {
                if (CheckCondition(battleActor) == true)
                {
                    Result(true);
                    // Leaves the loop after the first match, since Result has already finished the
                    // action, and a second match would repeat the result and the finish.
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
        // Only the presence of m_status is tested, through HasStatus.
        return actor.StatusEffects.HasStatus(m_status);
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
