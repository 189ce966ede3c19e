/*
 * Event action that enables or disables one named action in an ally's battle action menu and sets
 * whether the battle auto-checks action usability. Without an active battle it finishes through
 * the base class at once; if the ally id is not in battle, this is logged and nothing changes.
 */
using UnityEngine;

public class SetActorActionEnabled : SingleChoiceAction
{
    [SerializeField] private string m_targetActorId;
    [SerializeField] private string m_battleActionMenu;
    [SerializeField] private bool m_actionEnabled;
    [SerializeField] private bool m_autoCheckActionUsability;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState  = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (currentState is null
            || currentState.CurrentBattle == null)
        {
            base.FinishAction();
            return;
        }
        
        BattleActorAlly targetActor = currentState.CurrentBattle.GetAlly(m_targetActorId);

        if (targetActor != null)
        {
            currentState.CurrentBattle.SetAutoCheckActionsMenuEnabled(m_autoCheckActionUsability);
            // The menu name is trimmed and lowercased, e.g. " Skills " becomes "skills", and the
            // result is written back into the field before use.
            m_battleActionMenu = m_battleActionMenu.Trim().ToLower();
            targetActor.ActorUI.ActionsContainer.SetActionEnabled(m_battleActionMenu, m_actionEnabled);
            // Runs after SetActionEnabled, so it sees the updated enabled state.
            targetActor.ActorUI.ActionsContainer.SetFirstAvailableActionSlot();
        }
        else
        {
            GameUtils.SafeLog ($"Actor targeted by event is not in battle!");
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
