/*
 * Changes one stat of a battle actor by a set amount, either adding to it or overwriting it. It
 * updates the hp bar on top or the morale bar below, then revives the actor's Idle animation when
 * needed. Without a battle or a known actor it finishes with no change.
 */
using UnityEngine;

public class ForceBattleActorStatQuantity : SingleChoiceAction
{
    [SerializeField] private string m_battleActorId;
    [SerializeField] private string m_statID;
    [SerializeField] private bool m_addToCurrentValue;
    [SerializeField] private int m_quantity;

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
            // Dead state is captured before the change. A dead actor goes back to Idle once the
            // change has brought it back to life.
            var isDead = battleActor.IsDead;
            var oldValue = battleActor.Stats.GetStatValue(m_statID);

            // The flag is inverted because the third argument means set. With the stat at 15 and a
            // quantity of 10, adding gives 25 and setting gives 10.
            battleActor.Stats.AddToStat(m_statID, m_quantity, !m_addToCurrentValue);

            // Only hp and morale have bars; other stats change with no UI update.
            if(m_statID == "hp")
            {
                var newValue = battleActor.Stats.GetStatValue(m_statID);
                battleActor.SetStatUI(ActorStatsUI.EStatBarTarget.Top, oldValue, newValue);
            }
            else if(m_statID == "morale")
            {
                var newValue = battleActor.Stats.GetStatValue(m_statID);
                battleActor.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, oldValue, newValue);
            }

            if (isDead && !battleActor.IsDead)
            {
                battleActor.PlayAnimation(EBattleAnimationTarget.Actor, "Idle");
            }
        }

        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }   
}
