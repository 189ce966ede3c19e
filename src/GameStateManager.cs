using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

/// <summary>
/// Holds the current state of the game on which some actions can be allowed or not being performed
/// </summary>
public class GameStateManager : MonoSingleton<GameStateManager>
{
    /// <summary>
    /// All available game states
    /// </summary>
    public enum EGameState
    {
        WorldState,
        SniperState,
        BattleState
    }

    public enum EStatus
    {
        Available,
        Busy
    }

    #region Attributes
    /// <summary>
    /// Original game states cached for entering or exiting no need for creating instances in runtime
    /// </summary>
    private System.Collections.Generic.Dictionary<EGameState, GameState> m_cachedStates;

    /// <summary>
    /// Current game state
    /// </summary>
    private GameState m_currentState;

    /// <summary>
    /// Previous game state
    /// </summary>
    private GameState m_previousState;

    /// <summary>
    /// Handler to the end of transition method provided
    /// </summary>
    private System.Action m_onTransitionFinish;

    /// <summary>
    /// Current fade information
    /// </summary>
    private FadeTransitionInformation m_currentFadeTransitionInfo;

    /// <summary>
    /// Current status of the game state manager
    /// </summary>
    private EStatus m_currentStatus;
    #endregion

    #region Properties
    public GameState CurrentState { get { return m_currentState; } }
    public EStatus CurrentStatus { get { return m_currentStatus; } }
    /// <summary>
    /// Throws before any state has been entered, since CurrentState is then null.
    /// </summary>
    public EGameState CurrentStateType { get { return CurrentState.CurrentStateType(); } }
    #endregion

    #region Public Methods

    protected override void Init()
    {
        base.Init();

        m_currentStatus = EStatus.Available;

        // One instance per state type is reused for every enter and exit, so state fields carry
        // over between visits.
        m_cachedStates = new System.Collections.Generic.Dictionary<EGameState, GameState>
        {
            { EGameState.WorldState, new WorldState() },
            { EGameState.SniperState, new SniperState() },
            { EGameState.BattleState, new BattleState() }
        };
    }

    /// <summary>
    /// Returns the current game state registered 
    /// in the obtainer if it matches the current state (example: BattleState, WorldState, etc)
    /// </summary>
    public T GetCurrentState<T>() where T : GameState
    {
        return m_currentState as T;
    }

    /// <summary>
    /// Obtains by papemeter the state to want to know about
    /// </summary>
   public T GetState<T>(EGameState state) where T: GameState
   {
        if (m_cachedStates.ContainsKey(state))
        {
            return m_cachedStates[state] as T;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns to the previous available state instantly
    /// </summary>
    public void BackToPreviousStateInstant(System.Action onTransitionFinish = null)
    {
        // Ignored while busy, as in the faded version: a running fade would otherwise change the
        // state again once the screen is dark.
        if (m_previousState != null && m_currentStatus == EStatus.Available)
        {
            m_currentStatus = EStatus.Busy;
            ChangeStateLogicProcess(m_previousState, true, onTransitionFinish);
            Finish();
        }
    }

    /// <summary>
    /// Returns to previous available state by prefab assets using a fade transition (first fades out, then fades in to the new state)
    /// </summary>
    public void BackToPreviousState(FadeInfo fadeInfo, System.Action onTransitionFinish = null)
    {
        // Ignored while busy, so a second request during a fade is dropped, not queued.
        if (m_previousState != null && m_currentStatus == EStatus.Available)
        {
            m_currentStatus = EStatus.Busy;

            FadeOut(fadeInfo, () =>
            {
                // After a back operation the previous state becomes the state just left, so two
                // calls in a row switch back and forth.
                ChangeStateLogicProcess(m_previousState, true, onTransitionFinish);
            });
        }
    }

    /// <summary>
    /// Changes the game state to a new one by prefab assets, instantly
    /// </summary>
    public void ChangeStateInstant(GameState newState, System.Action onTransitionFinish = null)
    {
        if (m_currentStatus == EStatus.Available)
        {
            m_currentStatus = EStatus.Busy;

            ChangeStateLogicProcess(newState, false, onTransitionFinish);

            Finish();
        }
    }

    /// <summary>
    /// Changes the game state to a new one by an id of the cached states, instantly
    /// </summary>
    public void ChangeStateInstant(GameStateManager.EGameState state, System.Action onTransitionFinish = null)
    {
        if (m_cachedStates.ContainsKey(state))
        {
            GameState newState = m_cachedStates[state];
            ChangeStateInstant(newState, onTransitionFinish);
        }
    }

    /// <summary>
    /// Changes the game state to a new one, by prefab assets, using a fade transition (first fades out, then fades in to the new state)
    /// </summary>
    public void ChangeState(GameState newState, FadeInfo fadeInfo, System.Action onTransitionFinish = null)
    {
        // A request made while a transition is running is dropped without calling
        // onTransitionFinish.
        if (m_currentStatus == EStatus.Available)
        {
            if(newState.CurrentStateType() == EGameState.BattleState || newState.CurrentStateType() == EGameState.SniperState)
            {
                MonoSingleton<AudioEventManager>.Instance.PlaySoundEvent("UI_Scene_Transition");
            }

            m_currentStatus = EStatus.Busy;

			FadeOut(fadeInfo, () =>
            {
                ChangeStateLogicProcess(newState, false, onTransitionFinish);
            });
        }
    }

    /// <summary>
    /// Changes the game state to a new one, by an id of the cached states, using a fade transition (first fades out, then fades in to the new state)
    /// </summary>
    public void ChangeState(GameStateManager.EGameState state, FadeInfo fadeInfo, System.Action onTransitionFinish = null)
    {
        if (m_cachedStates.ContainsKey(state))
        {
            GameState newState = m_cachedStates[state];
            ChangeState(newState, fadeInfo, onTransitionFinish);
        }
    }

    /// <summary>
    /// Calls the update of the game state manager; validates it is not busy
    /// to make use of the current state, since each state has its own update independently
    /// </summary>
    public void Update()
    {
        // States don't update during transitions; the status is busy from the start of the fade
        // out to the end of the fade in.
        if(m_currentState != null && m_currentStatus != EStatus.Busy)
        {
            m_currentState.OnUpdate();
        }
    }

    /// <summary>
    /// Clears out the current and previous game state
    /// </summary>
    public void FreeStates()
    {
        // Neither OnExit nor any callback runs here; call CallExitCurrentState first if the state
        // needs cleanup.
        m_currentState = null;
        m_previousState = null;
    }

    public void CallExitCurrentState()
    {
        if (m_currentState != null)
        {
            m_currentState.OnExit();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Makes the change game state main logic instantly, re instantiating first and calling onEnter where all logic will be placed for the next state
    /// </summary>
    private void ChangeStateLogicProcess(GameState newState, bool isBackOperation, System.Action onTransitionFinish = null)
    {
        if (m_currentState != null)
        {
            // The old state exits before the new one enters, and only a non-null state becomes the
            // previous one.
            m_currentState.OnExit();
            m_previousState = m_currentState;
        }
        
        m_currentState = newState;
        m_currentState.OnEnter(isBackOperation);

        // Stored here and invoked only in Finish, after the fade in ends or at once for instant
        // changes.
        m_onTransitionFinish = onTransitionFinish;
    }

    /// <summary>
    /// Applies the fade out operation
    /// </summary>
    private void FadeOut(FadeInfo fadeInfo, System.Action onFadeOutCallback)
    {
        m_currentFadeTransitionInfo = FadeTransitionInformation.Create(fadeInfo);
        m_currentFadeTransitionInfo.SetMode(TransitionsManager.ETransitionMode.Out);

		// The state switch happens while the screen is fully faded out, then the fade in starts.
		HandleFade(m_currentFadeTransitionInfo, () =>
        {
            onFadeOutCallback.SafeInvoke();
            FinishFadeOut();
        });
    }

    /// <summary>
    /// Applies the fade in operation
    /// </summary>
    private void FadeIn()
    {
        m_currentFadeTransitionInfo.SetMode(TransitionsManager.ETransitionMode.In);

		HandleFade(m_currentFadeTransitionInfo, Finish);
    }

    /// <summary>
    /// Handles actual transition between fading methods since there's one animator for classic transition and
    /// another one for pattern transition
    /// </summary>
    private void HandleFade(FadeTransitionInformation fadeInfo, System.Action onFadeFinish)
    {
        if (fadeInfo.IsClassic)
        {
            MonoSingleton<TransitionsManager>.Instance.Fade(fadeInfo.Mode, fadeInfo.DelayPerFrame, null, onFadeFinish);
            
        }
        else
        {
            // The pattern depends on the mode, so the same info gives different patterns for the
            // out and in halves.
            TransitionsManager.EPatternType pattern = fadeInfo.Mode == TransitionsManager.ETransitionMode.In ? fadeInfo.FadeInPattern : fadeInfo.FadeOutPattern;
            MonoSingleton<TransitionsManager>.Instance.Pattern(fadeInfo.Mode, pattern, fadeInfo.DelayPerFrame, null, onFadeFinish);
        }
    }

    /// <summary>
    /// Finish of the fade out process
    /// </summary>
    /// <param name="ignoreFadeIn">True if the fade in should be ignored</param>
    private void FinishFadeOut(bool ignoreFadeIn = false)
    {
        // The argument is not read; the fade in always runs.
        FadeIn();
    }

    /// <summary>
    /// Finish game state process held with the passed on transition finish handler
    /// </summary>
    private void Finish()
    {
        // The status is set available before the callback, so the callback can start another
        // transition.
        m_currentFadeTransitionInfo = null;

        m_currentStatus = EStatus.Available;

        m_onTransitionFinish.SafeInvoke();
    }
    #endregion
}
