/*
 * Spins the object about its z axis on each physics step.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public float speed = 2;
	
	void FixedUpdate () 
	{
		// Turns by speed degrees per fixed step, so the spin rate follows the fixed timestep.
		transform.Rotate(0, 0, -speed);
	}
}
