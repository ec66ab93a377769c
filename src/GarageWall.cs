/*
 * Makes any rigidbody that hits this wall kinematic, so physics no longer moves it.
 */
using UnityEngine;

public class GarageWall : MonoBehaviour {
	
	void OnCollisionEnter (Collision collision)
	{
		collision.rigidbody.isKinematic = true;
	}
}
