/*
 * Hitscan shot. Fire casts one ray along the orientation's x axis for maxDistance, damages what it
 * hits, slows cars and plays one of two sounds, and spawns a pooled explosion at the hit point. No
 * object is spawned for the shot itself.
 */
using UnityEngine;

public class InstantBullet : Projectile
{
	public float maxDistance = 100;
	public GameObject explosionPrefab;
	public AudioClip carSound1;
	public AudioClip carSound2;
	
	public override void Fire(int damage, Vector3 weaponTipPosition, Quaternion orientation, GameObject source)
    {
        this.damage = damage;
        this.source = source;
        // Flattened onto the plane the cars move in.
        weaponTipPosition.z = 0;

        RaycastHit  hit;
        Vector3     direction = (orientation) * Vector3.right;
        if (Physics.Raycast ( weaponTipPosition, direction, out hit, maxDistance, hittableLayerMask))
        {
            Collider    collider = hit.collider;
            if (collider.attachedRigidbody != null)
            {
                // A hit on the shooter does no damage, but the explosion below still appears.
                if (collider.attachedRigidbody.gameObject != source)
                {
        		    Destructible         target = collider.attachedRigidbody.GetComponent<Destructible>();
		            OnHit(target);
                    if (collider.attachedRigidbody != null)
                    {
                        CarControlNoTorque      car = collider.attachedRigidbody.GetComponent<CarControlNoTorque>();
                        if (car != null)
                        {
                            if (! collider.attachedRigidbody.isKinematic)
                            {
                                collider.attachedRigidbody.velocity *= velocityReductionFactor;
                            }
							// Each car hit picks either sound with equal chance.
							if (Random.value < 0.5f)
                            AudioSource.PlayClipAtPoint(carSound1, Vector3.zero, 0.5f);
							else
                            AudioSource.PlayClipAtPoint(carSound2, Vector3.zero, 0.5f);
                        }
                    }
                }
            }
            else
            {
        		Destructible         target = collider.GetComponent<Destructible>();
		        OnHit(target);
			}
			
			
			if (explosionPrefab != null)
			{
				Vector3 position = hit.point;
				// Keeps the hit's x and y but uses a fixed depth of -30 for the effect.
				position.z = -30;
			    ObjectPool.Create ( explosionPrefab, position);
			}
		}
    }
    
    /// <summary>
    /// Same rule as Bullet: at least one side must be the Player, and kills count only for layer 8.
    /// </summary>
    protected virtual void OnHit( Destructible target) {
        if(target != null )
        {
			// A non-Player target is only damaged when the shooter is the Player.
			if (target.type != DestructibleType.Player)
			{
            	if ( !IsSourcePlayer())
				{
					return;
				}
			}
            // ChangeLife is true only for the killing blow, so the kill is credited once, and only
            // for targets on the car layer.
            if(target.ChangeLife(-damage) && target.gameObject.layer == Layers.Car && source != null)
			{
				CarStatsInRace stats = source.GetComponent<CarStatsInRace>();
				if (stats != null)
				{
					stats.AddKill(target.type);
					stats.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);
				}
			}
        }
    }
}
