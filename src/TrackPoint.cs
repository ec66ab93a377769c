/*
 * Recorded car sample with an optional branch target; indices of -1 mean no split.
 */
using UnityEngine;

[System.Serializable]
public class TrackPoint
{
    public Vector2 position;
    public Vector2 velocity;
    public float angle;

    public int splitPointSliceIndex = -1;
    public int splitPointPointIndex = -1;
}
