/*
 * Fires bulletCount shots through the prefab's Fire, each rotated by a random angle around the tip
 * direction.
 */
using UnityEngine;

public class FireSpread : MonoBehaviour
{
	public Transform weaponTip;
	public Projectile prefab;
    public float spreadAngle = 10;
    public int bulletCount = 4;
    public int damage  = 1;

    private GameObject source;
    
    void Start()
    {
        // The hierarchy root is the source, so shots ignore their own car.
        source = transform.root.gameObject;
    }

    public void FireBullet()
    {
        for (int i=0; i<bulletCount; i++)
        {
            // With spreadAngle 10, each shot turns between -10 and 10 degrees about z.
            Quaternion deviation = (weaponTip.rotation * Quaternion.Euler(0, 0, spreadAngle*Random.Range(-1f, 1f)));
            prefab.Fire(damage, weaponTip.position, deviation, source);
        }
    }
}
