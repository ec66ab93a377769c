using UnityEngine;

public struct PredictionPoint
{
    public float time;
    public Vector2 position;
    public Vector2 velocity;
}
