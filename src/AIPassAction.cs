/*
 * Action that does nothing, so the enemy using it skips its turn.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/AI/Actions/Pass Turn")]
public class AIPassAction : AIAction
{
    public override void Act(int turn, BattleActorEnemy source, BattleField field)
    {

    }
}
