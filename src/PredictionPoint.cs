/*
 * Predicted car state made of a 2D position, a 2D velocity and a time stamp; the * operator scales
 * all three by one factor.
 */
using UnityEngine;

public struct PredictionPoint
{
    public Vector2 position;
    public Vector2 velocity;
    public float time;

    public static PredictionPoint operator* (PredictionPoint left, float right)
    {
        PredictionPoint predictionPoint;
        predictionPoint.position = left.position * right;
        predictionPoint.velocity = left.velocity * right;
        predictionPoint.time = left.time * right;

        return predictionPoint;
    }
}
