using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A missile driven by physics. Start gives the rigidbody launchSpeed plus the shooter's velocity
/// and removes it after 10 seconds. Any trigger contact other than with the shooter's rigidbody
/// explodes it, damaging each Destructible within explosionRadius once.
/// </summary>
public class Missile : Projectile
{
	public GameObject explosionPrefab;
	public float explosionRadius = 4;
	
	// Use this for initialization
	void Start ()
	{
		rigidbody.velocity = transform.TransformDirection(launchSpeed);
		// source must already be set when Start runs, since it is read without a check.
		if (source.rigidbody != null)
		{
			rigidbody.velocity += source.rigidbody.velocity;
		}
		Destroy(gameObject, 10);
	}
	
	void Explode()
	{
		Collider[]   colliders = Physics.OverlapSphere(transform.position, explosionRadius,hittableLayerMask);
		// A set, so a Destructible with several colliders in the sphere is hit only once.
		HashSet<Destructible>    destructibles = new HashSet<Destructible>();
		foreach(Collider collider in colliders)
		{
			if (collider.attachedRigidbody != null)
			{
				// The shooter is never caught in its own blast.
				if (collider.attachedRigidbody.gameObject != source)
				{
        		    Destructible         target = collider.attachedRigidbody.GetComponent<Destructible>();
                    if ( target != null) {
                        destructibles.Add(target);
                    }
				}
			}
			else
			{
         		Destructible         target = collider.GetComponent<Destructible>();
				if (target != null) {
        			destructibles.Add(target);
                }
			}
		}
		
		foreach(Destructible destructible in destructibles)
		{
			// Same Player rule as the bullets.
			if (destructible.type != DestructibleType.Player)
			{
            	// A non-Player target is skipped unless the shooter is the Player.
            	if ( !IsSourcePlayer())
				{
					continue;
				}
			}
			// true when this hit takes life to 0. Credit goes only for objects with
			// CarControlNoTorque.
			bool killed = destructible.ChangeLife(-damage);
            // Slowdown and kill credit only apply when CarControlNoTorque sits on the same object
            // as the Destructible.
            CarControlNoTorque      car = destructible.GetComponent<CarControlNoTorque>();
            if (car != null)
            {
                if (car.rigidbody != null && ! car.rigidbody.isKinematic)
                {
                    car.rigidbody.velocity *= velocityReductionFactor;
                }
				if (killed && source != null)
				{
					CarStatsInRace stats = source.GetComponent<CarStatsInRace>();
					if (stats != null)
					{
						stats.AddKill(destructible.type);
						stats.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);
					}
				}
            }
		}
		// Destruction is deferred to the end of the frame, so the transform is still readable for
		// the explosion below.
		Destroy (gameObject);
		if (explosionPrefab != null)
			Instantiate( explosionPrefab, transform.position , transform.rotation);
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Only the shooter's own rigidbody is ignored; static colliders always trigger.
		if (collider.attachedRigidbody != null)
		{
			if (collider.attachedRigidbody.gameObject != source)
			{
				Explode();
			}
		}
		else
		{
			Explode();
		}
	}
	
	void OnDrawGizmosSelected()
	{
		// Shows the blast radius in the editor when selected.
		Gizmos.DrawWireSphere(transform.position, explosionRadius);
	}
}
