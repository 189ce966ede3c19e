/*
 * Maps a morale range type to an inclusive integer span; with Range (20, 50), IsInRange accepts 20
 * and 50 but not 51.
 */
using System;
using UnityEngine;

[Serializable]
public class MoraleRangeDescriptor
{
    public EMoraleRange RangeType;
    public Vector2Int Range;

    public bool IsInRange(int morale)
    {
        return morale >= Range.x && morale <= Range.y;
    }
}
