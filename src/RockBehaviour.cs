/*
 * Lets the player push a rock before its event runs. On an action-button trigger with a player
 * present, the rock moves toward the player's facing direction and the player follows with the
 * push animation. Both moves report to OnArrive, which waits until neither is moving, sets the
 * player to idle and invokes the stored callback. Any other trigger, or a rock that cannot move,
 * invokes the callback immediately.
 */
using UnityEngine;

public class RockBehaviour : GridBehaviour
{
    public OnPreEventLogic OnPreEventLogicCallback;

    /// <summary>
    /// Kept apart from GridBehaviour's ActionEvent; holds the event given to RunActorPreevent so
    /// that FinishBehaviour can pass it back.
    /// </summary>
    private ActionEvent m_actionEvent;
    private EEventTrigger m_trigger;

    public override bool HasActorPreevent()
    {
        return true;
    }

    public override void RunActorPreevent(ActionEvent actionEvent, EEventTrigger trigger, OnPreEventLogic preEventCallback)
    {
        OnPreEventLogicCallback = preEventCallback;

        m_actionEvent = actionEvent;
        m_trigger = trigger;

        if (m_trigger == EEventTrigger.ActionButton && MonoSingleton<EntityManager>.Instance.PlayerExist)
        {
            // Player start pushing the rock
            bool rockMoved = Agent.TryMoveToDirection(MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.LookDirection, EntityAgent.ESpeed.Normal, OnArrive, false, true, EStates.Walk);

            // The player moves only when the rock did, so a blocked push leaves the player in
            // place.
            if (rockMoved)
            {
                MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.TryMoveToDirection(MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.LookDirection, EntityAgent.ESpeed.Normal, OnArrive, false, false, EStates.PushingRocks);
            }
            else
            {
                FinishBehaviour();
            }
        }
        else
        {
            FinishBehaviour();
        }
    }

    /// <summary>
    /// Called when the rock or the player reaches its tile; once both have, resets the push pose to
    /// idle before handing control back.
    /// </summary>
    void OnArrive(EntityAgent agent)
    {
        if (Agent.IsMoving || MonoSingleton<EntityManager>.Instance.PlayerEntity.Agent.IsMoving)
            return;

        MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.PlayAnimation(EStates.Idle, MonoSingleton<EntityManager>.Instance.PlayerEntity.Animator.LookDirection);
        FinishBehaviour();
    }

    private void FinishBehaviour()
    {
        if (OnPreEventLogicCallback != null)
        {
            OnPreEventLogicCallback(m_actionEvent, m_trigger);
        }
    }
}
