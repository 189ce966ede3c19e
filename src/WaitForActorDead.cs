/*
 * Statement action that waits until one battle actor, found by id, is dead, then sets its option
 * result to "True". RunAction only subscribes: the check runs on OnTurnStarted or OnTurnFinished,
 * as m_checkAtTurnStarted chooses. The action stays pending until a check passes, or until the
 * battle finishes, which sets "False". FinishAction detaches the event that the same flag names,
 * so the flag must not change while the action waits.
 */
using UnityEngine;


public class WaitForActorDead : StatementAction
{
    [SerializeField] private string m_actorId;
    [SerializeField] private bool m_checkAtTurnStarted;
    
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
        // Detaches from both turn events, so the handler is removed whichever one was chosen. It
        // then finishes through the base class, skipping the override, which dereferences the
        // current state without checks.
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
        // An id not in battle is logged on every check and the action keeps waiting; a living
        // actor just waits for the next turn.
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
            GameUtils.SafeLog($"Target actor with Id {m_actorId} doesn't exist");
        }
    }

    private bool CheckCondition(BattleActor actor)
    {
        return actor.Stats.IsDead;
    }
    
    public override void FinishAction()
    {
        // Dereferences the current state and battle without checks, so it relies on a battle still
        // being active when it is called.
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
