/*
 * Event action that turns automatic turn running on or off for the active battle and can start the
 * next turn right away; without a battle it finishes with no change.
 */
using UnityEngine;

public class SetAutoRunTurns : SingleChoiceAction
{
    [SerializeField] private bool m_autoRunTurns;
    [SerializeField] private bool m_callNextTurn;
    
    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState  = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (currentState is null || currentState.CurrentBattle == null)
        {
            base.FinishAction();
            return;
        }

        // Set before the optional RunTurn call, so that call already sees the new autorun setting.
        currentState.CurrentBattle.SetTurnsAutorun(m_autoRunTurns);

        if (m_callNextTurn)
        {
            // An empty id is passed here, where RunBattleTurn passes its configured ally id.
            currentState.CurrentBattle.RunTurn(string.Empty);
        }
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
