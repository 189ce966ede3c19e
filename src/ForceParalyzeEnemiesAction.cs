/*
 * Sets the current battle's ForceParalyzeEnemies flag to the configured value, then finishes.
 */
using UnityEngine;

public class ForceParalyzeEnemiesAction : SingleChoiceAction
{
    [SerializeField] private bool m_forceEnabled;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState != null && currentState.CurrentBattle != null)
        {
            // The value is assigned both ways, so false clears a flag set earlier.
            currentState.CurrentBattle.ForceParalyzeEnemies = m_forceEnabled;
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
