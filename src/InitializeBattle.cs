/*
 * Sets up the current battle from field data and options, then starts it. It finishes straight
 * after, without waiting for the battle.
 */
using UnityEngine;

public class InitializeBattle : SingleChoiceAction
{
    [SerializeField] private BattleFieldData m_battleFieldData;
    [SerializeField] private bool m_autoRunTurns;
    /// <summary>
    /// Passed to StartBattle whatever m_autoRunTurns holds.
    /// </summary>
    [SerializeField, Header("Only works when auto run is on")] private string m_startWithAllyId;
    [SerializeField] private bool m_preventStatModifications;
    [SerializeField] private bool m_ignoreRewardScreen;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState != null && currentState.CurrentBattle != null)
        {
            // Initialize must come before StartBattle, which starts the battle set up here.
            currentState.CurrentBattle.Initialize(m_battleFieldData, m_preventStatModifications, m_ignoreRewardScreen);
            currentState.CurrentBattle.StartBattle(m_startWithAllyId, m_autoRunTurns);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
