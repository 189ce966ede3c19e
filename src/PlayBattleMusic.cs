/*
 * Battle event action that calls the base RunAction, looks up the current BattleState and finishes
 * within the same call, so the event continues without waiting.
 */
using UnityEngine;

public class PlayBattleMusic : SingleChoiceAction
{
    [SerializeField] private SoundConfig m_BGMsoundConfig;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState  = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        
        if (currentState is not null)
        {
            if (currentState.CurrentBattle != null)
            {
            }
        }
        
        // Reached whether or not a battle is active, so this action never blocks the event.
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
