/*
 * Event action that adds the enemy described by the configured descriptor to the current battle
 * through ForceAddEnemy, then finishes; without a battle state or battle it only finishes, so it
 * never waits.
 */
using UnityEngine;

public class SummonBattleEnemyActor : SingleChoiceAction
{
    [SerializeField] private BattleFieldEnemyDescriptor m_actorFieldDescriptor;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);
        var currentState  = MonoSingleton<GameStateManager>.Instance.GetCurrentState<BattleState>();

        if (currentState != null)
        {
            if (currentState.CurrentBattle != null)
            {
                currentState.CurrentBattle.ForceAddEnemy(m_actorFieldDescriptor);
            }
        }
        
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
