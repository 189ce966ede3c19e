/*
 * Adds a status effect to a battle actor, lasting a number of turns or without limit, then
 * finishes. Without a battle, a known actor or a status list it does nothing.
 */
using UnityEngine;

public class ForceBattleActorStatus : SingleChoiceAction
{
    [SerializeField] private string m_battleActorId;
    [SerializeField] private ECharacterStatusType m_status;
    [SerializeField] private int m_turns;
    [SerializeField] private bool m_setAsInfinite;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState == null || currentState.CurrentBattle == null)
        {
            base.FinishAction();
            return;
        }

        var battleActor = currentState.CurrentBattle.GetBattleActor(m_battleActorId);
        if (battleActor != null && battleActor.StatusEffects != null)
        {
            // With m_setAsInfinite, m_turns is ignored and the infinite marker value is passed
            // instead.
            battleActor.StatusEffects.AddStatus(m_status, m_setAsInfinite ? StatusEffects.kStatusInfiniteValue : m_turns);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
