/*
 * A debris piece. It starts with a base velocity plus a random extra per axis, falls under physics
 * gravity, and destroys itself after duration.
 */
using UnityEngine;

public class ExplosionPart : MonoBehaviour {
	
	public Vector3 velocity;
	public Vector3 randomVelocity;
	public float duration = 2;

	private Vector3 currentVelocity;
	private Vector3 gravity;

	// Use this for initialization
	void Start () {
		currentVelocity = velocity;
		// Random.value lies in 0 to 1, so a randomVelocity.x of 4 adds between 0 and 4.
		currentVelocity.x += Random.value*randomVelocity.x;
		currentVelocity.y += Random.value*randomVelocity.y;
		currentVelocity.z += Random.value*randomVelocity.z ;
		gravity = Physics.gravity;
		Destroy(gameObject, duration);
	}
	
	// Update is called once per frame
	void Update () {
		// Integrated by hand each frame, so no rigidbody is needed.
		currentVelocity += gravity * Time.deltaTime;
		
		transform.position += currentVelocity * Time.deltaTime;
	}
}
