using UnityEngine;

/// <summary>
/// Counts a cooldown down every frame. While input.shoot is positive and the timer is zero, it
/// spawns a projectile at this transform with the input's object as source, then restarts the
/// timer.
/// </summary>
public class Instantiator : MonoBehaviour {

	public CarInput         input;
	public Projectile    prefab;
	public float            cooldown = 1;
	public float            currentTimer;
	
	// Update is called once per frame
	void Update () {
		// Clamped at zero so the equality test below holds. A cooldown of 1 allows at most one
		// shot per second while shoot is held.
		currentTimer = Mathf.Max(currentTimer - Time.deltaTime, 0);
		if (input.shoot > 0 && currentTimer == 0)
		{
			Projectile	projectile = Instantiate ( prefab, transform.position, transform.rotation) as Projectile;
			projectile.source = input.gameObject;
            Vector3 pos = projectile.transform.position;
            // Flattened to z = 0 to match the plane the hits are traced in.
            pos.z = 0;
            projectile.transform.position = pos;
			currentTimer = cooldown;
		}
	}
}
