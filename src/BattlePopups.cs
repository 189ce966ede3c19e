/*
 * Places a single TargetInfoUI popup over an enemy in world space and fills it with that enemy's
 * details. Start hides the popup, so it stays hidden until a caller turns it on with
 * SetTargetInfoUIVisible. One path anchors the popup at the actor's designated info-anchor part;
 * the other anchors it at a chosen part. Both paths then hand the actor, and the part where there
 * is one, to TargetInfoUI.Initialize.
 */
using System;
using UnityEngine;

public class BattlePopups : MonoBehaviour
{
    #region ATTRIBUTES

    [Header("Attributes")]
    [SerializeField] TargetInfoUI m_targetInfoUI;

    #endregion

    private void Start()
    {
        SetTargetInfoUIVisible(false);
    }

    public void SetPopupsVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
    }

    public void SetTargetInfoUIVisible(bool visible)
    {
        m_targetInfoUI.gameObject.SetActive(visible);
    }

    public void SetActorTargetInfo(BattleActorEnemy actor)
    {
        // Takes the first part behaviour flagged IsInfoUIAnchor; the actor is expected to have
        // one.
        var uiInfoAnchor = actor.Behaviour.Parts.Find(x => x.IsInfoUIAnchor.Equals(true));
        // The behaviour supplies only the identifier, so the matching part data is looked up here
        // to read its InfoPopupOffset for placement.
        var partData = actor.Data.ActorParts.Find(x => x.Identifier.Equals(uiInfoAnchor.PartIdentifier));
        m_targetInfoUI.MoveToWorldTarget(uiInfoAnchor.transform, partData.InfoPopupOffset);
        SetTargetUIInfo(actor);
    }

    public void SetActorPartTargetInfo(BattleActorEnemy actor,BattleActorPart part)
    {
        // Resolves the scene object for the part by identifier so the popup follows that part's
        // transform.
        var partBehaviour = actor.Behaviour.GetActorPartBehaviour(part.Identifier);
        m_targetInfoUI.MoveToWorldTarget(partBehaviour.transform,part.InfoPopupOffset);
        SetTargetPartUIInfo(actor,part);
    }

    private void SetTargetUIInfo(BattleActorEnemy target)
    {
        m_targetInfoUI.Initialize(target);
    }

    private void SetTargetPartUIInfo(BattleActorEnemy target,BattleActorPart part)
    {
        m_targetInfoUI.Initialize(target,part);
    }
}
