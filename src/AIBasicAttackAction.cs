/*
 * Enemy basic attack that uses the ability on the source's equipped weapon. A single-target
 * ability gets one actor from the inherited GetTarget. A multi-target ability gets every living
 * ally.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/AI/Actions/Basic Attack")]
public class AIBasicAttackAction : AIBaseTargetAction
{
    public override void Act(int turn, BattleActorEnemy source, BattleField field)
    {
        //Get Source's weapon
        Item weapon = source.Weapon;
        // If the ability has none of these three target flags, Act does nothing and the turn
        // passes without an attack.
        if (weapon.Data.ItemAbility.IsSingleActorPartTarget || weapon.Data.ItemAbility.IsSingleEntireActorTarget)
        {
            TargetSingle(source, field, weapon);
        }
        else if (weapon.Data.ItemAbility.IsMultiTargetActorTarget)
        {
            TargetMultiple(source, field, weapon);
        }
    }

    private void TargetSingle(BattleActorEnemy source, BattleField field, Item weapon)
    {
        BattleActor target = GetTarget(field);
        AbilityEffect.Cast(source, target, field, weapon.Data.ItemAbility, null);
    }

    private void TargetMultiple(BattleActorEnemy source, BattleField field, Item weapon)
    {
        // Multi-target attacks always take the living allies and ignore the target type and the
        // side flag of the base class.
        List<BattleActor> targetsList = field.BattleAlliesAlive;
        AbilityEffect.Cast(source, targetsList, field, weapon.Data.ItemAbility,null);
    }
}
