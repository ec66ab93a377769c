/*
 * On OnDeath, spawns the optional explosion at this object's pose and destroys the object.
 */
using UnityEngine;

public class DeathExplode : MonoBehaviour {

	public Transform explosionPrefab;
	
	void OnDeath () {
		if (explosionPrefab != null)
		{
			Instantiate(explosionPrefab, transform.position, transform.rotation);
		}
		Destroy(gameObject);
	}
}
