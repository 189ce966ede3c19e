/*
 * Ends the current battle with the configured result, if one is running, and then finishes.
 */
using UnityEngine;

public class ForceEndBattle : SingleChoiceAction
{
    [SerializeField] private bool m_result;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState != null && currentState.CurrentBattle != null)
        {
            // The battle ends before FinishAction, so the event's next action runs after the
            // battle has ended.
            currentState.CurrentBattle.EndBattle(m_result);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
