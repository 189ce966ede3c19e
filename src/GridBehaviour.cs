/*
 * Per-entity component that binds a runtime entity to its EntityAgent and EntityAnimator,
 * optionally adds an EntityAI, and plays this entity's reaction when one of its events runs.
 * Initialize must run first, because it caches the components that the other methods use.
 * StartActorInteraction holds the agent, caches the animator state, plays an animation chosen by
 * the entity's interaction mode and subscribes to the event's finish. ActorInteractionFinished
 * then unsubscribes, plays an outro where the mode needs one and ends in FinishInteractionAnim,
 * which releases the hold and restores the cached state. Subclasses can override the two pre-event
 * hooks.
 */
using UnityEngine;

/// <summary>
/// Gameplay behaviour for grid entities.
/// This component will be added to entity prefabs.
/// You should implement game logic here.
/// </summary>
public class GridBehaviour : MonoBehaviour
{
    /// <summary>
    /// The runtime entity associated with this game behaviour.
    /// </summary>
    private Any m_runtimeEntity;

    private bool m_isPlayer;

    private ActionEvent m_actionEvent;

    /// <summary>
    /// Entity movement component.
    /// </summary>
    private EntityAgent m_agent;

    /// <summary>
    /// Character animator component.
    /// </summary>
    private EntityAnimator m_animator;

    /// <summary>
    /// Stays null unless InitializeBehaviour received EEntityBehaviour.AI.
    /// </summary>
    private EntityAI m_ai;

    public ActionEvent ActionEvent
    {
        set { m_actionEvent = value; }
        get { return m_actionEvent; }
    }

    public EntityAnimator Animator
    {
        get { return m_animator; }
    }

    public EntityAgent Agent
    {
        get { return m_agent; }
    }

    public EntityAI EntityAI
    {
        get { return m_ai; }
    }

    public bool IsPlayer
    {
        get { return m_isPlayer; }
    }

    /// <summary>
    /// Entity associated with this game behaviour entity.
    /// </summary>
    public Any RuntimeEntity
    {
        get { return m_runtimeEntity; }
    }

    /// <summary>
    /// Signature of the callback a pre-event hook invokes with the event and trigger it was given.
    /// </summary>
    public delegate void OnPreEventLogic(ActionEvent actionEvent, EEventTrigger trigger);

    /// <summary>
    /// Called after this game behaviour is created.
    /// </summary>
    /// <param name="runtimeEntity">Runtime entity instance.</param>
    public void Initialize(Any runtimeEntity)
    {
        m_runtimeEntity = runtimeEntity;
        m_animator = GetComponent<EntityAnimator>();
        m_agent = GetComponent<EntityAgent>();
    }

    public void SetIsPlayer(bool isPlayer)
    {
        m_isPlayer = isPlayer;
    }

    /// <summary>
    /// Static and any unlisted value add nothing; AI adds an EntityAI component to this GameObject
    /// and keeps it in m_ai.
    /// </summary>
    public void InitializeBehaviour(EEntityBehaviour behaviour)
    {
        switch (behaviour)
        {
            case EEntityBehaviour.Static:
                break;
            case EEntityBehaviour.AI:
                m_ai = gameObject.AddComponent<EntityAI>();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Base entities have no pre-event logic, so RunActorPreevent is empty and never calls its
    /// callback; RockBehaviour overrides both.
    /// </summary>
    public virtual bool HasActorPreevent()
    {
        return false;
    }

    public virtual void RunActorPreevent(ActionEvent actionEvent, EEventTrigger trigger, OnPreEventLogic callBack)
    {
    }

    /// <summary>
    /// Requires ActionEvent to be set and a player entity to exist, since both are dereferenced
    /// without checks.
    /// </summary>
    public void StartActorInteraction()
    {
        Agent.IsHold = true;

        GridBehaviour playerEntity = MonoSingleton<EntityManager>.Instance.PlayerEntity;
        ActionEvent actionEvent = ActionEvent;

        // Cached before any animation plays so that FinishInteractionAnim can restore the pose the
        // entity had before the interaction.
        m_animator.CacheAnimatorState();
        // Direction from this entity's tile toward the player's tile, used by the Look modes to
        // turn the entity toward the player.
        EDirection lookDirection = MonoSingleton<LevelManager>.Instance.GetDirectionBetweenTiles(Agent.CurrentTile, playerEntity.Agent.CurrentTile);

        switch (RuntimeEntity.Interaction)
        {
            case EEntityInteraction.Static:
                break;

            case EEntityInteraction.Look:
                Animator.PlayAnimation(EStates.Idle, lookDirection);
                break;
            case EEntityInteraction.Animate:
                // Animate keeps the current facing; PlayInteractionLoopAnim is handed to
                // PlayAnimation as its callback to start the looping state.
                Animator.PlayAnimation(EStates.InteractionIn, Animator.LookDirection, PlayInteractionLoopAnim);
                break;
            case EEntityInteraction.Look_Animate:
                Animator.PlayAnimation(EStates.InteractionIn, lookDirection, PlayInteractionLoopAnim);
                break;
            default:
                break;
        }

        // Subscribed once per interaction; ActorInteractionFinished removes itself, so each start
        // pairs with one finish.
        actionEvent.OnEventFinish += ActorInteractionFinished;
    }

    public void PlayInteractionLoopAnim()
    {
        Animator.PlayAnimation(EStates.InteractionLoop, Animator.LookDirection);
    }

    public void ActorInteractionFinished(ActionEvent actionEvent)
    {
        // Unsubscribing first keeps a later finish of the same event from running this handler
        // again.
        actionEvent.OnEventFinish -= ActorInteractionFinished;

        switch (RuntimeEntity.Interaction)
        {
            case EEntityInteraction.Static:
                FinishInteractionAnim();
                break;
            case EEntityInteraction.Look:
                FinishInteractionAnim();
                break;
            case EEntityInteraction.Animate:
                // The two animated modes defer FinishInteractionAnim to the outro's callback,
                // while the other modes finish at once.
                Animator.PlayAnimation(EStates.InteractionOut, Animator.LookDirection, FinishInteractionAnim);
                break;
            case EEntityInteraction.Look_Animate:
                // Look_Animate exits facing the actor direction of the event's current page, not
                // the entity's current look direction.
                Animator.PlayAnimation(EStates.InteractionOut, ActionEvent.GetCurrentEventPage().ActorDirection, FinishInteractionAnim);
                break;

            default:
                FinishInteractionAnim();
                break;
        }
    }

    public void FinishInteractionAnim()
    {
        Agent.IsHold = false;

        if (m_animator != null)
        {
            m_animator.RestoreAnimationState();
        }
    }
}
