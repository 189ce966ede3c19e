/*
 * Starts a battle from an event and reports its outcome as the action's option result. RunAction
 * sets up the battle state with the battle field prefab and the camera's current position. It then
 * changes to that state with or without a fade and, once the change completes, subscribes
 * OnMessageFinish to the battle's finish event. RunAction never calls FinishAction, so the event
 * waits until the battle ends.
 */
using UnityEngine;

public class CreateBattleInstanceAction : StatementAction
{
    [SerializeField]
    private EventContainer m_battleEventContainer;

    [SerializeField]
    private BattleFieldData m_battleFieldData;

    [SerializeField]
    private bool m_autoRunTurns;

    [SerializeField, Header("Only works when auto run is on")]
    private string m_startWithAllyId;

    [SerializeField]
    private bool m_logStateTransitions;

    [SerializeField]
    private bool m_preventStatModifications;

    [SerializeField]
    private FadeInfo m_fadeInfo;

    [SerializeField]
    private bool m_ignoreGameOver;

    [SerializeField]
    private bool m_ignoreRewardScreen;

    [SerializeField]
    private bool m_ignoreFadeIn;

    [SerializeField]
    private bool m_ignoreFadeout;

    public override void RunAction(ActionEvent actionEvent, OnActionFinish onActionFinish)
    {
        base.RunAction(actionEvent, onActionFinish);

        BattleField battleFieldPrefab = MonoSingleton<PrefabDatabase>.Instance.TryGetPrefab("BattleField").GetComponent<BattleField>();

        // Captured before the state change, so the battle state receives the world camera position
        // from before the battle.
        Vector3 lastCameraPosition = MonoSingleton<CameraManager>.Instance.WorldCamera.transform.position;

        BattleState battleState = MonoSingleton<GameStateManager>.Instance.GetState<BattleState>(GameStateManager.EGameState.BattleState);
        battleState.InitializeBattleState(m_battleEventContainer, battleFieldPrefab, m_battleFieldData, m_startWithAllyId, m_autoRunTurns, lastCameraPosition, m_preventStatModifications, m_ignoreRewardScreen);

        if (m_ignoreFadeIn)
        {
            MonoSingleton<GameStateManager>.Instance.ChangeStateInstant(battleState, () => 
            { 
                // The subscription is made only after the state change completes.
                battleState.CurrentBattle.OnBattleFinish += OnMessageFinish;
            });
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.ChangeState(battleState, m_fadeInfo, () => 
            {
                battleState.CurrentBattle.OnBattleFinish += OnMessageFinish;
            });
        }

    }

    public void OnMessageFinish(bool battleResult)
    {
        BattleState battleState = MonoSingleton<GameStateManager>.Instance.GetState<BattleState>(GameStateManager.EGameState.BattleState);
        battleState.CurrentBattle.OnBattleFinish -= OnMessageFinish;

        // The result is "True" or "False", as bool.ToString gives, so later branches can match on
        // these strings.
        SetOptionResult(battleResult.ToString());

        // A false result leads to the game-over menu unless m_ignoreGameOver is set;
        // m_ignoreFadeout chooses an instant return over a faded one.
        if (m_ignoreGameOver || battleResult)
        {
            if (m_ignoreFadeout)
            {
                MonoSingleton<GameStateManager>.Instance.BackToPreviousStateInstant(BackToPreviousState);
            }
            else
            {
                MonoSingleton<GameStateManager>.Instance.BackToPreviousState(m_fadeInfo, BackToPreviousState);
            }
        }
        else
        {
            MonoSingleton<GameStateManager>.Instance.CallExitCurrentState();

            MonoSingleton<UIManager>.Instance.ShowView(ViewType.GameOverMenu);

            // On game over the action ends right away, with no return to the previous state.
            FinishAction();
        }
    }

    private void BackToPreviousState()
    {
        FinishAction();
    }

    public override void FinishAction()
    {
        base.FinishAction();
    }
}
