/*
 * Returns whatever true or false was set on the asset, whatever the turn, the acting enemy or the
 * battlefield.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/AI/Conditions/Automatic")]
public class AIAutomaticCondition : AICondition
{
    [SerializeField]
    private bool m_automaticApprove;
    public override bool Decide(int turn, BattleActorEnemy source, BattleField field)
    {
        return this.m_automaticApprove;
    }
}
