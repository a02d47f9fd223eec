/*
 * Holds a position and a direction vector as a plain mutable pair.
 */
using UnityEngine;

internal class LineupWayPoint
{
    public Vector3 Pos;
    public Vector3 Dir;
}
