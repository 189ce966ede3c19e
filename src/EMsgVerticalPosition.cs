/// <summary>
/// Vertical placement of a message; ChoiceMessagePanel activates the choice box with this position.
/// </summary>
public enum EMsgVerticalPosition
{
    Top,
    Middle,
    Bottom,
}
