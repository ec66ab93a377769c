/*
 * Spins about y while isRotating and the object is active.
 */
using UnityEngine;
using System.Collections;

public class ConstantWheelRotation : MonoBehaviour 
{
	
	public bool isRotating = true;
	public float degreesPerSecond = 180.0f;
	public float secondsToStop = 2.0f;
	
	void Update () 
	{
		if (isRotating && gameObject.active)
		{
			float degreesPerFrame = Time.deltaTime*degreesPerSecond;
			gameObject.transform.Rotate(0, degreesPerFrame , 0);
		}
	}
	
	/// <summary>
	/// After secondsToStop, stops the spin and snaps yaw to 0, 90, 180 or 270, because the integer
	/// Random.Range excludes 4.
	/// </summary>
	IEnumerator OnStopRequest()
	{
		yield return new WaitForSeconds (secondsToStop);
		isRotating = false;
		int index = Random.Range(0,4);
		gameObject.transform.eulerAngles = new Vector3(0,index*90,0);
	}
}
