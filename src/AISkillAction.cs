/*
 * Enemy action that casts one ability, chosen by ID from the source actor's own ability list. It
 * uses the inherited target picking for single-target abilities and all living allies for
 * multi-target ones.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/AI/Actions/Invoke Skill")]
public class AISkillAction : AIBaseTargetAction
{
    [SerializeField]
    private string m_abilityID;

    public override void Act(int turn, BattleActorEnemy source, BattleField field)
    {
        AbilityEffectData ability = source.Data.Abilities.Find(x => x.ID.Equals(m_abilityID));
        // An ID that matches none of the source's abilities makes the action a silent no-op for
        // this turn.
        if (ability!=null)
        {
            this.CastAbility(ability, turn, source, field);
        }
    }

    private void CastAbility (AbilityEffectData ability, int turn, BattleActorEnemy source, BattleField field)
    {
        if (ability.IsSingleActorPartTarget || ability.IsSingleEntireActorTarget)
        {
            BattleActor target = GetTarget(field);
            AbilityEffect.Cast(source, target, field, ability,null);
        }
        else if (ability.IsMultiTargetActorTarget)
        {
            // As in the basic attack, multi-target abilities hit the living allies no matter what
            // the side flag or target type says.
            List <BattleActor> targetsList = field.BattleAlliesAlive;
            AbilityEffect.Cast(source, targetsList, field, ability ,null);
        }
    }
}
