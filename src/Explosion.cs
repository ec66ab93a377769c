/*
 * On OnDeath, enables every child ExplosionPart found at Start and destroys the object after the
 * longest part duration.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	private ExplosionPart[] parts;
	
	// Use this for initialization
	void Start () {
		parts = GetComponentsInChildren<ExplosionPart>();
	}
	
	void OnDeath () {
		float maxDuration = 0;
		foreach(ExplosionPart part in parts)
		{
			maxDuration = Mathf.Max(maxDuration, part.duration);
			part.enabled = true;
		}
		Destroy(gameObject, maxDuration);
	}
}
