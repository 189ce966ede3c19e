/// <summary>
/// One game mode (world, battle, sniper) run by GameStateManager: entered, updated every frame,
/// paused and exited.
/// </summary>
public abstract class GameState
{
    public abstract GameStateManager.EGameState CurrentStateType();

    /// <summary>
    /// isReturningFromState is true when a stacked state closes and this one resumes as it was.
    /// </summary>
    public abstract void OnEnter(bool isReturningFromState);

    public abstract void OnUpdate();

    public abstract void OnPause();

    public abstract void OnExit();
}
