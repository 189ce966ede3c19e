/// <summary>
/// Facing and step direction on the grid: Up is +y, Right is +x. None is no direction; Invalid
/// tells a move to keep the facing it walked with.
/// </summary>
public enum EDirection
{
    Up,
    Down,
    Left,
    Right,
    None,
    Invalid
}
