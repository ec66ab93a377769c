/*
 * Sets the starting yaw in Start, then spins about y at degreesPerSecond while isRotating, in the
 * negative direction and independent of frame rate.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour {
	
	public float initialRotation;
	public bool isRotating = true;
	public float degreesPerSecond = 180.0f;
	
	void Start()
	{
		gameObject.transform.rotation = Quaternion.Euler(0,initialRotation,0);
	}
	
	void Update () 
	{
		if (isRotating)
		{
			float degreesPerFrame = Time.deltaTime*degreesPerSecond;
			gameObject.transform.Rotate(0,-degreesPerFrame,0);
		}
	}
}
