/// <summary>
/// One state of a StateMachine owned by T; the machine calls Enter and Exit on transitions and
/// Update every frame while the state is current.
/// </summary>
public abstract class State<T>
{
    /// <summary>
    /// revertingTransition is true when the machine returns to this state instead of advancing.
    /// </summary>
    public abstract void Enter(T owner, bool revertingTransition);

    public abstract void Exit(T owner);

    public abstract void Update(T owner);
}
