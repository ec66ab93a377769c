/*
 * Spawns one projectile at the weapon tip's pose and flattens it onto z = 0.
 */
using UnityEngine;

public class Fire : MonoBehaviour {
	
	public Transform     weaponTip;
	public Projectile    prefab;
	
	public void FireBullet()
	{
		Projectile	projectile = Instantiate ( prefab, weaponTip.position, weaponTip.rotation) as Projectile;
		// The shooter is set to this object's grandparent.
		projectile.source = transform.parent.parent.gameObject;
        Vector3 pos = projectile.transform.position;
        // Moved to z = 0 so its hit rays run in the same plane as the cars.
        pos.z = 0;
        projectile.transform.position = pos;
	}
}
