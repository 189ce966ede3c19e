/*
 * Event action that pauses or unpauses the active battle and finishes at once; without an active
 * battle it only finishes.
 */
using UnityEngine;

public class SetBattlePaused : SingleChoiceAction
{
    /// <summary>
    /// Defaults to true, so a newly added action pauses the battle unless this is unticked.
    /// </summary>
    [SerializeField] private bool m_paused = true;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState  = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (currentState is null || currentState.CurrentBattle == null)
        {
            base.FinishAction();
            return;
        }
        
        currentState.CurrentBattle.SetBattlePaused(m_paused);
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
