/*
 * Plays the Dead animation on a battle actor and sets its hp to 0, then finishes. An unknown actor
 * or no active battle leaves everything unchanged.
 */
using UnityEngine;

public class ForceBattleActorKill : SingleChoiceAction
{
    [SerializeField] private string m_battleActorId;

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
        if (battleActor != null)
        {
            battleActor.PlayAnimation(EBattleAnimationTarget.Actor, "Dead");
            // The true flag sets hp to 0 rather than adding 0.
            battleActor.Stats.AddToStat("hp", 0, true);
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
