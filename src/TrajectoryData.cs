/*
 * Serializable respawn samples, each with a position, velocity and angle, in a 1000-slot array.
 */
using UnityEngine;

[System.Serializable]
public class AIRespawnPoints
{
	public Vector3 position;
	public Vector3 velocity;	
	public float angle;
}

public class TrajectoryData : MonoBehaviour 
{
	public const int MAX_POINTS = 1000;		
	public AIRespawnPoints[] respawnPoints = new AIRespawnPoints[MAX_POINTS];
}
