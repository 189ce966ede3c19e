using System;

/// <summary>
/// Edges of a tile that block movement across them; any combination.
/// </summary>
[Flags]
public enum ESideLocking
{
    None = 0,
    Up = 1,
    Down = 2,
    Left = 4,
    Right = 8
}
