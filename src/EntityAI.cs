/*
 * Drives an actor's scripted behaviour by running ActionEvents built from the actor's data
 * containers. Start launches a looping event from AIActionContainer, TryStartEvent picks the page
 * to run, and OnEventFinished starts the stored event again while the actor lives, so the loop
 * continues through repeated finish callbacks. RunAndHide interrupts the current event and
 * replaces it with a looping event from AIRunAndHideActionContainer. OnArrive decides after each
 * one-tile step whether to keep walking.
 */
using UnityEngine;
using System;

public class EntityAI : MonoBehaviour
{
    public System.Action OnRunAndHideActivated;
    /// <summary>
    /// Random.Range(0, 100) yields 0 to 99, and OnArrive keeps walking only above this value, so
    /// the default 25 continues on 74 rolls of 100 and stops on 26.
    /// </summary>
    [SerializeField] private int m_chanceOfKeepMoving = 25;

    GridBehaviour m_entity;
    EDirection m_controllerDirection;
    float m_currentTime = 0f;
    ActionEvent m_actionEvent = null;
    ActionEvent m_runAndHideEvent = null;
    /// <summary>
    /// Set once RunAndHide gets past its guard; while it is true, later RunAndHide calls return at
    /// once.
    /// </summary>
    bool m_isHidden = false;

    public GridBehaviour Entity
    {
        get { return m_entity; }
    }

    public EDirection ControllerDirection
    {
        get { return m_controllerDirection; }
    }

    private void Awake()
    {
        m_entity = GetComponent<GridBehaviour>();
    }

    private void Start()
    {
        ActorData actorData = m_entity.RuntimeEntity.Data as ActorData;

        if (actorData.AIActionContainer)
        {
            ActionEvent aiAction = new ActionEvent(actorData.AIActionContainer);
            aiAction.IsLooping = true;
            aiAction.AIActor = m_entity.RuntimeEntity as Actor;
            TryStartEvent(aiAction);
        }
    }

    public bool TryStartEvent(ActionEvent actionEvent)
    {
        // The event becomes the current one before any page is checked, so it stays current even
        // when no page qualifies and false is returned.
        m_actionEvent = actionEvent;

        // Pages are scanned from last to first and only the first match runs, so higher indices
        // take priority: if pages 0 and 2 both qualify, page 2 runs.
        for (int i = actionEvent.EventContainer.EventPages.Count - 1; i >= 0; i--)
        {
            // Check conditions to see if we should run this page
            if (!actionEvent.EventContainer.EventPages[i].ConditionsMeet(actionEvent))
            {
                continue;
            }

            RunEvent(actionEvent, i);
            return true;
        }

        return false;
    }

    public void RunEvent(ActionEvent actionEvent, int selectedPage)
    {
        // Run the selected event
        actionEvent.StartEvent(selectedPage);
    }

    public void OnEventFinished(ActionEvent actionEvent)
    {
        if (actionEvent.IsLooping && actionEvent.IsAIEntityAction && !actionEvent.AIActor.PersistentStats.IsDead)
        {
            // The stored m_actionEvent is restarted, not the argument, and page conditions are
            // checked again on each cycle.
            TryStartEvent(m_actionEvent);
        }
    }

    public void RunAndHide()
    {
        ActorData actorData = m_entity.RuntimeEntity.Data as ActorData;

        // Returns when hiding has already started or when the current event already comes from the
        // run-and-hide container.
        if (m_isHidden || (m_actionEvent != null && actorData.AIRunAndHideActionContainer && m_actionEvent.EventContainer == actorData.AIRunAndHideActionContainer))
        { 
            return;
        }

        OnRunAndHideActivated.SafeInvoke();
        m_isHidden = true;
        // The hide script starts from the interrupt callback, after the current event has stopped,
        // or at once when no event was started.
        if (m_actionEvent != null)
        {
            m_actionEvent.InterruptAIEvent(OnEventInterrupted);
        }
        else
        {
            RunSniperHideEvent();
        }
    }

    private void OnEventInterrupted (ActionEvent actionEvent)
    {
        RunSniperHideEvent();
    }

    private void RunSniperHideEvent ()
    {
        ActorData actorData = m_entity.RuntimeEntity.Data as ActorData;

        if (actorData.AIRunAndHideActionContainer)
        {
            ActionEvent aiAction = new ActionEvent(actorData.AIRunAndHideActionContainer);
            aiAction.IsLooping = true;
            aiAction.AIActor = m_entity.RuntimeEntity as Actor;
            TryStartEvent(aiAction);
        }
    }

    private bool TryMoveCharacter(EDirection direction)
    {
        if (m_entity.Agent.TryMoveToDirection(direction, EntityAgent.ESpeed.Normal, OnArrive))
        {
            m_controllerDirection = direction;
            return true;
        }

        return false;
    }

    private void OnArrive(EntityAgent agent)
    {
        if(UnityEngine.Random.Range(0, 100) > m_chanceOfKeepMoving)
        {
            if (!TryMoveCharacter(m_entity.Animator.LookDirection))
            {
                m_entity.Animator.PlayAnimation(EStates.Idle, m_entity.Animator.LookDirection);
            }
        }
        else
        {
            m_entity.Animator.PlayAnimation(EStates.Idle, m_entity.Animator.LookDirection);
        }
    }
}
