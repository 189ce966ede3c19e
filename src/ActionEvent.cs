/*
 * Runs one tile's event: it picks a page of the event container, keeps the page's actor and alert
 * in step with that page, then walks the page's action graph one node at a time. StartEvent
 * selects the page and starts its starting node. Each action reports back through OnActionFinish,
 * which either starts the node its chosen option links to or ends the event. At the end it
 * notifies ActionEventManager for ordinary events or the AI actor's EntityAI for AI events, then
 * fires OnEventFinish once. m_selectedPage is shared state that every page lookup reads, so it
 * must be set before anything else runs.
 */
using UnityEngine;

public class ActionEvent
{
    public delegate void OnActionEventFinish(ActionEvent actionEvent);
    public delegate void OnActionEventInterrupted(ActionEvent actionEvent);

    /// <summary>
    /// Source of pages, actions and alert settings; every lookup goes through it together with
    /// m_selectedPage.
    /// </summary>
    private EventContainer m_eventContainer;

    [System.NonSerialized] private Tile m_currentTile;
    [System.NonSerialized] private Tile m_triggeredTile;

    /// <summary>
    /// Entity spawned for the current page, kept across page changes while its ID stays the same.
    /// </summary>
    private Any m_currentActor;
    /// <summary>
    /// When set, the event belongs to an AI actor: completion goes to its EntityAI instead of
    /// ActionEventManager.
    /// </summary>
    private Actor m_aiActor;
    private GridAlert m_currentAlert;
    private int m_selectedPage;
    private bool m_isLooping;

    /// <summary>
    /// Action now running; InterruptAIEvent needs it, so StartAction must have run before an
    /// interrupt.
    /// </summary>
    private BaseAction m_currentAction;

    public OnActionEventFinish OnEventFinish;
    public OnActionEventInterrupted OnEventInterrupted;

    public ActionEvent(Tile currentTile)
    {
        m_currentTile = currentTile;
        m_eventContainer = currentTile.EventContainer;
    }

    /// <summary>
    /// Leaves m_currentTile null, which CreateAlert and TrySpawnEventEntity pass on or read.
    /// </summary>
    public ActionEvent(EventContainer eventContainer)
    {
        m_eventContainer = eventContainer;
    }

    public EventContainer EventContainer
    {
        get => m_eventContainer;
        set => m_eventContainer = value;
    }

    public Tile CurrentTile => m_currentTile;
    public Tile TriggeredTile { get => m_triggeredTile; set => m_triggeredTile = value; }
    public Any CurrentActor { get => m_currentActor; set => m_currentActor = value; }
    public Actor AIActor { get => m_aiActor; set => m_aiActor = value; }
    public GridAlert CurrentAlert { get => m_currentAlert; set => m_currentAlert = value; }
    public int SelectedPage { get => m_selectedPage; set => m_selectedPage = value; }
    public bool IsLooping { get => m_isLooping; set => m_isLooping = value; }
    public bool IsAIEntityAction => m_aiActor != null;

    /// <summary>
    /// Marks the tiles after the given one in AffectDirection as sharing this event, up to
    /// AffectQuantity of them, stopping at the map's edge. The given tile itself is not assigned. For
    /// example, a quantity of 2 marks the next two tiles.
    /// </summary>
    public void InitAffectedTiles(Tile tile)
    {
        Tile current = tile;
        for (int i = 0; i < m_eventContainer.AffectQuantity && current != null; i++)
        {
            // The out argument replaces current, so each pass steps one tile further from the
            // starting tile.
            if (current.TryGetNextTile(m_eventContainer.AffectDirection, out current))
            {
                current.ActionEvent = this;
            }
        }
    }

    /// <summary>
    /// Destroys the spawned actor and the alert object but leaves both fields pointing at them.
    /// </summary>
    public void OnTileDestroyed()
    {
        if (m_currentActor != null)
        {
            MonoSingleton<EntityManager>.Instance.DestroyAny(m_currentActor);
        }
        if (m_currentAlert != null)
        {
            m_currentAlert.Unsubscribe();
            Object.Destroy(m_currentAlert.gameObject);
        }
    }

    /// <summary>
    /// The page index is stored first because GetAction, RefreshAlertActive and TrySpawnEventEntity
    /// all read m_selectedPage.
    /// </summary>
    public void StartEvent(int eventPageIndex)
    {
        m_selectedPage = eventPageIndex;
        var firstAction = m_eventContainer.GetAction(m_selectedPage, m_eventContainer.EventPages[m_selectedPage].StartingNodeId);
        RefreshAlertActive();
        TrySpawnEventEntity();
        // BaseAction is a Unity object, so this test also fails for a destroyed action; an empty
        // page then ends at once for ordinary events, while AI events report nothing here.
        if (firstAction)
        {
            StartAction(firstAction);
        }
        else if (!IsAIEntityAction)
        {
            MonoSingleton<ActionEventManager>.Instance.OnEventFinished(this);
        }
    }

    /// <summary>
    /// Keeps the page's actor. An actor with the same ID is reused and one with a different ID is
    /// destroyed and replaced. If the page has no actor, the current one is destroyed and cleared.
    /// Always returns false.
    /// </summary>
    public bool TrySpawnEventEntity()
    {
        if (m_eventContainer.EventPages[m_selectedPage].EventActor != null)
        {
            if (m_currentActor != null && m_currentActor.ID != m_eventContainer.EventPages[m_selectedPage].EventActor.ID)
            {
                MonoSingleton<EntityManager>.Instance.DestroyAny(m_currentActor);
                m_currentActor = null;
            }

            if (m_currentActor == null)
            {
                m_currentActor = MonoSingleton<EntityManager>.Instance.InstantiateAny(m_eventContainer.EventPages[m_selectedPage].EventActor, m_currentTile, m_eventContainer.EventPages[m_selectedPage].ActorDirection);
                m_currentActor.GridBehaviourInstance.InitializeBehaviour(m_eventContainer.EventPages[m_selectedPage].EntityBehaviour);
                // Gives the actor's behaviour a back-reference to this event.
                m_currentActor.GridBehaviourInstance.ActionEvent = this;
            }
        }
        else if (m_currentActor != null)
        {
            MonoSingleton<EntityManager>.Instance.DestroyAny(m_currentActor);
            m_currentActor = null;
        }

        return false;
    }

    /// <summary>
    /// With ShowAlertInEveryPage the alert is always checked and uses the container-wide distance;
    /// otherwise only the page's ShowAlert flag is applied and the distance from CreateAlert stays.
    /// </summary>
    private void RefreshAlertActive()
    {
        if (m_currentAlert != null)
        {
            if(m_eventContainer.ShowAlertInEveryPage)
            {
                m_currentAlert.SetCheckActive(true);
                m_currentAlert.SetDetectionDistance(m_eventContainer.DetectionDistanceForAllPages);
            }
            else
            {
                bool show = m_eventContainer.EventPages[m_selectedPage].ShowAlert;
                m_currentAlert.SetCheckActive(show);
            }
        }
    }

    /// <summary>
    /// An alert is created if any page shows one or ShowAlertInEveryPage is set. The distance comes
    /// from the first page with ShowAlert. For example, pages with flags false, true (distance 3),
    /// true (distance 5) give 3. With no such page it stays 0 until RefreshAlertActive sets the
    /// container value.
    /// </summary>
    public void CreateAlert()
    {
        bool createAlert = false;
        float detectionDistance = 0;
        foreach (var page in m_eventContainer.EventPages)
        {
            if(page.ShowAlert)
            {
                createAlert = true;
                detectionDistance = page.DetectionDistance;
                break;
            }
        }
        if (!createAlert)
        {
            createAlert = m_eventContainer.ShowAlertInEveryPage;
        }

        if (createAlert)
        {
            m_currentAlert = Object.Instantiate(MonoSingleton<LevelManager>.Instance.GridAlert);
            if (m_currentAlert != null)
            {
                m_currentAlert.Initialize(m_currentTile, detectionDistance);
                DynamicTile dynamicTile = m_currentAlert.GetComponent<DynamicTile>();
                if (dynamicTile)
                {
                    // Order is the negated row, so a tile at y = 4 gets order -4.
                    dynamicTile.SetLayerOrder(-m_currentTile.GridPosition.y, true);
                }
                // The alert starts inactive; RefreshAlertActive below then applies the page's
                // alert setting.
                m_currentAlert.gameObject.SetActive(false);
            }

            RefreshAlertActive();
        }
    }

    public EventPage GetCurrentEventPage()
    {
        return m_eventContainer.EventPages[m_selectedPage];
    }

    /// <summary>
    /// A null action returns without calling back, so no finish notification follows.
    /// </summary>
    public void StartAction(BaseAction action)
    {
        if (action == null)
        {
            return;
        }

        m_currentAction = action;

        // The callback continues the chain; an action that finishes inside RunAction re-enters
        // OnActionFinish before this call returns.
        action.RunAction(this, OnActionFinish);
    }

    /// <summary>
    /// The next node comes from the option whose key matches the action's result. For example,
    /// result "Default" linked to node 4 starts GetAction(page, 4), and -1 ends the event.
    /// </summary>
    public void OnActionFinish(BaseAction action)
    {
        if (action.GetNextActionId() != -1)
        {
            var nextAction = m_eventContainer.GetAction(m_selectedPage, action.GetNextActionId());
            StartAction(nextAction);
        }
        else
        {
            if (!IsAIEntityAction)
            {
                MonoSingleton<ActionEventManager>.Instance.OnEventFinished(this);
            }
            else
            {
                if (AIActor.GridBehaviourInstance != null)
                {
                    AIActor.GridBehaviourInstance.GetComponent<EntityAI>().OnEventFinished(this);
                }
            }

            if (OnEventFinish != null)
            {
                OnEventFinish.Invoke(this);
                // Cleared after the call, so a listener runs for one completion only and must
                // subscribe again for the next.
                OnEventFinish = null;
            }
        }
    }

    /// <summary>
    /// Stores the caller's callback, then asks the running action to stop. The action later calls
    /// InterruptFinish, which relays to that callback.
    /// </summary>
    public void InterruptAIEvent(OnActionEventInterrupted onAIEventInterrupted)
    {
        OnEventInterrupted = onAIEventInterrupted;
        m_currentAction.InterruptAction(InterruptFinish);
    }

    private void InterruptFinish()
    {      
        if (OnEventInterrupted != null)
        {
            OnEventInterrupted.Invoke(this);
        }
    }
}
