using UnityEngine;

/// <summary>
/// A trigger placed on the track that tells DirectorDriverAI to brake or shoot while the car is
/// inside it.
/// </summary>
public class PathPoint : MonoBehaviour
{
	public PathPointType type;
	public PathPointAction action;
	
	public bool overrideLanding; // true if the "landing" behaviour should be overriden when the car is turning around this point
	public float goodAngle = 0.0f; // the ideal angle at which the car should turn around this point
	public float angleGap = 0.0f; //the allowed deviance
	public float goodSpeed = 0.0f; // speed at which the car can safely pass this point
	public float speedGap = 0.0f; // speed allowance for car speed at this point
	
	public Transform target = null;
}
