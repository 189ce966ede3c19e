/*
 * Tracks the action events that are running and decides which event fires when the player enters a
 * tile. On Start it subscribes CheckStepEvent and CheckTouchEvent to LevelManager's OnTileEnter.
 * The step check looks at the entered tile, while the touch and action-button checks look at the
 * tile ahead in the resident's look direction. CheckEventsOnTile tries the resident actor's event
 * first and falls back to the tile's own event only when that returns false. TryStartEvent picks a
 * page and RunEvent adds the event to the running set, which OnEventFinished shrinks again.
 * IsEventRunning stays true while that set is non-empty or a preevent callback is pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manejador para todas las acciones de juego
/// para trackear el status del juego
/// y detectar los eventos que deberían disparar acciones de juego
/// De momento, los eventos son disparados por colisión de tiles
/// </summary>
public class ActionEventManager : MonoSingleton<ActionEventManager>
{
    /// <summary>
    /// Raised by NotifySwitchChanged and NotifyVariableChanged, which check for null first, so
    /// having no subscribers is allowed.
    /// </summary>
    public ActionEventHandler<SwitchData> OnSwitchChanged;
    public ActionEventHandler<VariableData> OnVariableChanged;

    /// <summary>
    /// Running events; TryStartEvent refuses to start an event already in this set, so one event
    /// never runs twice at once.
    /// </summary>
    private HashSet<ActionEvent> m_events = new HashSet<ActionEvent>();
    [SerializeField]
    public List<string> m_eventsRunningDebug;
    /// <summary>
    /// Set by RunEvent and not cleared by OnEventFinished, so it keeps the last started container
    /// even after it ends.
    /// </summary>
    private string m_lastRunningEventName = string.Empty;

    /// <summary>
    /// True from RunActorPreevent until PreEventCallBack, and counted by IsEventRunning so the
    /// action button stays blocked meanwhile.
    /// </summary>
    private bool m_isRunningPreevent = false;

    #region Properties
    public HashSet<ActionEvent> Events
    {
        get { return m_events; }
    }
    public bool IsEventRunning
    {
        get { return (m_events.Count > 0 || m_isRunningPreevent); }
    }

    public string LastRunningEventName { get { return m_lastRunningEventName; } }
    #endregion

    #region Unity Methods
    private void Start()
    {
        MonoSingleton<LevelManager>.Instance.OnTileEnter += CheckStepEvent;
        MonoSingleton<LevelManager>.Instance.OnTileEnter += CheckTouchEvent;
    }

    private void OnDestroy()
    {
        // Unsubscribes only while a LevelManager instance still exists.
        if(MonoSingleton<LevelManager>.Instance != null)
        {
            MonoSingleton<LevelManager>.Instance.OnTileEnter -= CheckStepEvent;
            MonoSingleton<LevelManager>.Instance.OnTileEnter -= CheckTouchEvent;
        }
    }
    #endregion

    #region Public methods
    public void NotifySwitchChanged(SwitchData switchData)
    {
        if (OnSwitchChanged != null)
            OnSwitchChanged(switchData);
    }

    public void NotifyVariableChanged(VariableData variableData)
    {
        if (OnVariableChanged != null)
            OnVariableChanged(variableData);
    }
    #endregion

    #region Events Check
    public void CheckStepEvent(Tile currentTile)
    {
        if (currentTile == null || currentTile.Resident == null || !currentTile.Resident.IsPlayer)
            return;

        CheckEventsOnTile(currentTile, EEventTrigger.PlayerStep);
    }

    public void CheckTouchEvent(Tile currentTile)
    {
        if (currentTile == null || currentTile.Resident == null || !currentTile.Resident.IsPlayer)
            return;

        Tile nextTile;
        // Uses the tile one step ahead in LookDirection; a null tile there means nothing is
        // checked.
        nextTile = MonoSingleton<LevelManager>.Instance.GetNextDirectionTile(currentTile, currentTile.Resident.Animator.LookDirection);

        if(nextTile !=null)
            CheckEventsOnTile(nextTile, EEventTrigger.EventTouch);
    }

    public void CheckActionButtonEvent(Tile currentTile)
    {
        // Unlike step and touch, the action button is ignored while any event or preevent runs.
        if (currentTile == null || currentTile.Resident == null || !currentTile.Resident.IsPlayer || IsEventRunning)
            return;

        Tile nextTile;
        nextTile = MonoSingleton<LevelManager>.Instance.GetNextDirectionTile(currentTile, currentTile.Resident.Animator.LookDirection);

        if (nextTile != null)
            CheckEventsOnTile(nextTile, EEventTrigger.ActionButton);
    }
    #endregion

    private void CheckEventsOnTile(Tile tile, EEventTrigger trigger)
    {
        // Returns true whenever the resident has an event, even if no page matched, so such an
        // actor hides the tile's own event.
        if (!CheckActorResidentEvent(tile, trigger))
        {
            CheckTileActionEvent(tile, trigger);
        }
    }

    private bool CheckActorResidentEvent(Tile tile, EEventTrigger trigger)
    {
        if (tile != null && tile.Resident != null)
        {
            if (tile.Resident.ActionEvent != null)
            {
                // Stored before running so PreEventCallBack and the resident check below can reach
                // the tile.
                tile.Resident.ActionEvent.TriggeredTile = tile;
                if (tile.Resident.HasActorPreevent())
                {
                    // A pending preevent is not run again, so its trigger and callback are kept.
                    if (m_isRunningPreevent)
                        return true;
                    m_isRunningPreevent = true;
                    tile.Resident.RunActorPreevent(tile.Resident.ActionEvent, trigger, PreEventCallBack);
                }
                // An event that ran to its end at once holds no one.
                else if (TryStartEvent(tile.Resident.ActionEvent, trigger) && m_events.Contains(tile.Resident.ActionEvent))
                {
                    // If starting the event left the triggered tile without a resident, false lets
                    // the tile's own event be tried.
                    if (tile.Resident.ActionEvent.TriggeredTile.Resident != null)
                        tile.Resident.ActionEvent.TriggeredTile.Resident.StartActorInteraction();
                    else
                        return false;
                }
                return true;
            }
        }
        return false;
    }

    private void PreEventCallBack(ActionEvent actionEvent, EEventTrigger trigger)
    {
        // Cleared before TryStartEvent so the event's own state, not the preevent, decides
        // IsEventRunning from here on.
        m_isRunningPreevent = false;

        if (TryStartEvent(actionEvent, trigger) && m_events.Contains(actionEvent) && actionEvent.TriggeredTile.Resident != null)
            actionEvent.TriggeredTile.Resident.StartActorInteraction();

    }

    /// <summary>
    /// The result is not used by CheckEventsOnTile. When the tile event has a current actor that
    /// can move on the grid, the event is skipped entirely. When that actor cannot move, the event
    /// is tried and true is returned. With no actor, it is tried and false is returned.
    /// </summary>
    private bool CheckTileActionEvent(Tile tile, EEventTrigger trigger)
    {
        if (tile == null || tile.ActionEvent == null)
            return false;

        if (tile.ActionEvent != null && tile.ActionEvent.CurrentActor != null)
        {
            if (!tile.ActionEvent.CurrentActor.CanMoveOnGrid)
            {
                tile.ActionEvent.TriggeredTile = tile;
                TryStartEvent(tile.ActionEvent, trigger);
                return true;
            }

            return false;
        }

        {
            tile.ActionEvent.TriggeredTile = tile;
            TryStartEvent(tile.ActionEvent, trigger);
            return false;
        }
    }

    public bool TryStartEvent(ActionEvent actionEvent, EEventTrigger trigger)
    {
        int i;
        // Scans from the last page down, so the highest-indexed matching page wins. Example with
        // three pages and trigger PlayerStep: if page 2 meets its conditions but wants
        // ActionButton, it is skipped, and page 1 runs if it meets its conditions with PlayerStep.
        for (i = actionEvent.EventContainer.EventPages.Count - 1; i >= 0; i--)
        {
            if (actionEvent.EventContainer.EventPages[i].ConditionsMeet(actionEvent))
            {
                if (actionEvent.EventContainer.EventPages[i].EventTrigger != trigger)
                    continue;

                // A running event skips every page, so the method returns false for it.
                if (m_events.Count > 0 && m_events.Contains(actionEvent))
                    continue;

                RunEvent(actionEvent, i);
                return true;
            }
        }
        return false;
    }

    public void RunEvent(ActionEvent actionEvent, int selectedPage)
    {
        m_lastRunningEventName = actionEvent.EventContainer.name;
        // The event is added before StartEvent, so a finish reported during StartEvent removes it;
        // adding afterwards would leave it stuck in the set.
        m_events.Add(actionEvent);
        actionEvent.StartEvent(selectedPage);

        m_eventsRunningDebug = new List<string>();
        foreach (var runningEvent in m_events)
        {
            m_eventsRunningDebug.Add(runningEvent.EventContainer.name);
        }
    }

    public void OnEventFinished(ActionEvent actionEvent)
    {
        // Removing an event that is not in the set changes nothing.
        m_events.Remove(actionEvent);

        m_eventsRunningDebug = new List<string>();
        foreach (var runningEvent in m_events)
        {
            m_eventsRunningDebug.Add(runningEvent.EventContainer.name);
        }
    }
}
