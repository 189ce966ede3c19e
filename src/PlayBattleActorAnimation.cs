/*
 * Plays a named animation state on one part of a battle actor, then finishes without waiting for
 * the animation to end.
 */
using UnityEngine;

public class PlayBattleActorAnimation : SingleChoiceAction
{
    [SerializeField] private string m_actorId;
    [SerializeField] private string m_animationStateId;
    [SerializeField] private EBattleAnimationTarget m_battleAnimationTarget;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState == null || currentState.CurrentBattle == null)
        {
            base.FinishAction();
            return;
        }

        var battleActor = currentState.CurrentBattle.GetBattleActor(m_actorId);
        if (battleActor != null)
        {
            // An unknown actor ID plays nothing, but the action still finishes below.
            battleActor.PlayAnimation(m_battleAnimationTarget, m_animationStateId);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
