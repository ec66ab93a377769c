/*
 * Provides tutorial hooks that replay the lock-on, spawn an explosion at a marker, and start or
 * stop both weapon fire animations.
 */
using UnityEngine;

public class Tutorial2Events : MonoBehaviour {

	public Animation mira;
	public GameObject explosionPrefab;
	public Transform explosionPosition;
	public Animation weaponAnimation;
	public PackedSprite weaponAnimation2;
	
	public void RewindLockOn () 
	{
		mira.Rewind();
	}

	public void CreateExplosion() 
	{
		Instantiate(explosionPrefab, explosionPosition.position, Quaternion.identity);	
	}

	public void StartFireAnimation()
	{
		weaponAnimation.Play();
		weaponAnimation2.PlayAnim(0);
	}
	
	public void StopFireAnimation()
	{
		// Rewind followed by Sample applies the first frame before Stop, so the weapon halts in
		// its start pose.
		weaponAnimation.Rewind();
		weaponAnimation.Sample();
		weaponAnimation.Stop();
		
		weaponAnimation2.StopAnim();
	}

}
