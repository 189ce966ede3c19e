/*
 * Event action that replaces the active battle's background with either a GameObject or a Sprite,
 * then finishes; without a battle it finishes with no change.
 */
using UnityEngine;

public class SetBattleFieldBackground : SingleChoiceAction
{
    [SerializeField] private GameObject m_battlefieldBackgroundObject;
    [SerializeField] private Sprite m_battleFieldBackground;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState  = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (currentState is null || currentState.CurrentBattle == null)
        {
            base.FinishAction();
            return;
        }

        // The GameObject wins when both are set, so the Sprite is used only when no object is
        // assigned. With neither set, an error is logged and the action still finishes.
        if (m_battlefieldBackgroundObject != null)
        {
            currentState.CurrentBattle.SetBattleFieldBackground(m_battlefieldBackgroundObject);
        }
        else if (m_battleFieldBackground != null)
        {
            currentState.CurrentBattle.SetBattleFieldBackground(m_battleFieldBackground);
        }
        else
        {
            GameUtils.SafeLogError ("No background sprite specified");
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
