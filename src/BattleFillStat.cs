/*
 * Refills one stat of a battle actor to its maximum with equipment at the actor's level, then
 * finishes. For hp it updates the top bar and returns an actor at 0 or less to Idle. Morale uses
 * the bottom bar, and other stats change silently. Without an active battle it finishes with no
 * change.
 */
using UnityEngine;

public class BattleFillStat : SingleChoiceAction
{
    [SerializeField] private string m_battleActorId;
    [SerializeField] private string m_statID;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();
        if (currentState == null || currentState.CurrentBattle == null)
        {
            FinishAction();
            return;
        }

        var battleActor = currentState.CurrentBattle.GetBattleActor(m_battleActorId);
        if(battleActor != null && battleActor.Stats != null)
        {
            var oldValue = battleActor.Stats.GetStatValue(m_statID);
            var maxValue = battleActor.Stats.GetMaxWithEquipmentStats(m_statID, battleActor.CurrentLevel);
            // The true flag sets the stat to maxValue instead of adding it; with max 50, 12
            // becomes 50.
            battleActor.Stats.AddToStat(m_statID, maxValue, true);
            if(m_statID == "hp")
            {
                var newValue = battleActor.Stats.GetStatValue(m_statID);
                battleActor.SetStatUI(ActorStatsUI.EStatBarTarget.Top, oldValue, newValue);
                // The old value decides this, so an actor that had 0 hp before the refill plays
                // Idle again.
                if (oldValue <= 0)
                {
                    battleActor.PlayAnimation(EBattleAnimationTarget.Actor, "Idle");
                }
            }
            else if(m_statID == "morale")
            {
                var newValue = battleActor.Stats.GetStatValue(m_statID);
                battleActor.SetStatUI(ActorStatsUI.EStatBarTarget.Bottom, oldValue, newValue);
            }
        }

        FinishAction();
    }

    
}
