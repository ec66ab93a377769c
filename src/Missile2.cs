/*
 * A missile that explodes on any hit. It gathers every Destructible within explosionRadius on the
 * hittable layers and damages each once. It also slows hit cars and credits the shooter for kills.
 * It then detaches its particle emitter, destroys itself and spawns an explosion from the pool.
 */
using UnityEngine;
using System.Collections.Generic;
public class Missile2 : Bullet
{
    public GameObject explosionPrefab;	
    public ParticleEmitter particles;
	public float explosionRadius = 4.0f;
	
    protected override void OnHit ( Destructible target )
    {
        Explode();
    }
	
    protected void Explode()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, explosionRadius, hittableLayerMask);
		// The set keeps a target with several colliders from being damaged more than once per
		// explosion.
		HashSet<Destructible> targets = new HashSet<Destructible>();
		foreach(Collider col in cols)
		{
			// Colliders with a rigidbody are resolved through it, and the shooter's own body is
			// skipped; colliders without one are used directly.
			if(col.attachedRigidbody != null)
			{
				if(col.attachedRigidbody.gameObject != source) // don't kill whatever shot the explosion either.
				{
					var target = col.attachedRigidbody.GetComponent<Destructible>();
					if(target != null)
						targets.Add(target);
				}
			}
			else
			{
				var target = col.GetComponent<Destructible>();
				if(target != null)
					targets.Add(target);
			}		
		}
		
		foreach(var target in targets)
		{
            //Follow weapon rules
            if (target.type != DestructibleType.Player)
            {
                // Non-player targets take damage only when the shooter is the Player, while Player
                // targets are damaged whoever fired.
                if (!IsSourcePlayer())
                    continue;
            }
			// ChangeLife is true only for the hit that takes the target's life to 0, so a kill is
			// counted only on the hit that finishes it.
			bool killed = target.ChangeLife(-damage);
			var car = target.GetComponent<CarControlNoTorque>();
			if(car != null)
			{
                if (target.rigidbody != null && !target.rigidbody.isKinematic)
                {
                    target.rigidbody.velocity *= velocityReductionFactor;
                }

                // report kill!
                if (killed && source != null)
                {
                    CarStatsInRace sourceStats = source.GetComponent<CarStatsInRace>();
                    if (sourceStats != null)
                    {
                        sourceStats.AddKill(target.type);
                        sourceStats.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);
                    }
                }
			}
		}
		if (particles != null)
		{
			particles.transform.parent = null;
			particles.emit = false;
		}
		// Destroy takes effect at the end of the frame, so transform.position can still be read
		// below.
		Destroy(gameObject);
		if (explosionPrefab != null)
		{
			Vector3 pos = transform.position;
			pos.z = -30.0f;
			ObjectPool.Create(explosionPrefab, pos);
        }
    }	
}
