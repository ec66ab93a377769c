/*
 * Moves a projectile in a straight line every frame and casts a ray one frame's travel ahead to
 * catch hits. Damage and kill credit go through OnHit. Start turns launchSpeed into a world-space
 * velocity and schedules removal after lifeTime.
 */
using UnityEngine;

public class Bullet : Projectile {

	public float lifeTime = 1;
    protected Vector3	speed;
    protected float     speedMagnitude;
    
    // Use this for initialization
	protected void Start () {
        // launchSpeed is local to the projectile, so it is rotated by the spawn orientation.
        speed = transform.TransformDirection(launchSpeed);
        speedMagnitude = speed.magnitude;
        Destroy(gameObject, lifeTime);
	}
	
    /// <summary>
    /// Damage applies only if the target or the shooter is the Player. Kills are credited only for
    /// layer 8 targets.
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
            // ChangeLife is true only for the killing blow, so a kill is credited once, to the
            // shooter's stats.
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
    
	protected void Update () {
        RaycastHit  hit;
        // The ray covers this frame's travel, with a floor of 0.01 so a zero time step still
        // checks contact.
        if ( Physics.Raycast ( transform.position, speed, out hit, Mathf.Max(speedMagnitude * Time.deltaTime, 0.01f), hittableLayerMask)) {
            Collider    collider = hit.collider;
            if (collider.attachedRigidbody != null)
            {
                // Touching the shooter's own body does not stop the bullet; it keeps flying.
                if (collider.attachedRigidbody.gameObject != source)
                {
        		    Destructible         target = collider.attachedRigidbody.GetComponent<Destructible>();
                    if ( target != null) {
                        // Sent as a message, so every OnHit on this object's scripts receives it.
                        SendMessage("OnHit", target);
                    }
                    if (collider.attachedRigidbody != null)
                    {
                        CarControlNoTorque      car = collider.attachedRigidbody.GetComponent<CarControlNoTorque>();
                        // Only cars driven by physics are slowed.
                        if (car != null && ! collider.attachedRigidbody.isKinematic)
                        {
                            collider.attachedRigidbody.velocity *= velocityReductionFactor;
                        }
                    }
                    Destroy(gameObject);
                }
                else
                {
    			    transform.position = transform.position + speed * Time.deltaTime;
                }
            }
            else
            {
        		// Colliders without a rigidbody are checked for Destructible directly, and the
        		// bullet is always removed.
        		Destructible         target = collider.GetComponent<Destructible>();
		        OnHit(target);
        		Destroy(gameObject);
			}
		}
		else {
			transform.position = transform.position + speed * Time.deltaTime;
		}
	}
}
