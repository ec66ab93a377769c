using UnityEngine;

// Base class for projectiles.
public class Projectile : MonoBehaviour
{
    /// <summary>
    /// Only colliders on layers 8, 10, 11 and 17 can be hit.
    /// </summary>
    protected const int hittableLayerMask = 1 << Layers.Car | 1 << Layers.Objects | 1 << Layers.Floor | 1 << Layers.Barrel;
	public Vector3 launchSpeed;
    [System.NonSerialized]
    [HideInInspector]
	public GameObject source;
    public int damage = 20;
    public float velocityReductionFactor = 0.95f;
	
	#region utils

    /// <summary>
    /// A shooter that is gone, or has no Destructible, is not the Player.
    /// </summary>
    protected bool IsSourcePlayer()
    {
        Destructible shooter = source != null ? source.GetComponent<Destructible>() : null;
        return shooter != null && shooter.type == DestructibleType.Player;
    }
	
	// Call this method to shoot a shell in a certain direction

    public virtual void Fire( int damage, Vector3 weaponTipPosition, Quaternion orientation, GameObject source )
    {
        // Shells always spawn at z = 0, whatever depth the weapon tip has.
        weaponTipPosition.z = 0;
        // Clones this prefab; the new shell gets the source and damage, the prefab keeps its own.
        Projectile shell = Instantiate( this, weaponTipPosition, orientation ) as Projectile;
        shell.source = source;
        shell.damage = damage;
    }
	#endregion
}
