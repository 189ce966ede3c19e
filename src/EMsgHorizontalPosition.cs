/// <summary>
/// Which text box a message uses; TextMessagePanel activates the container with this position.
/// </summary>
public enum EMsgHorizontalPosition
{
    Left,
    Center,
    Right,
}
