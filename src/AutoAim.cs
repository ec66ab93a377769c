/*
 * Aims a weapon at the nearest rival car that lies inside a distance band, inside an angular cone
 * around the weapon's neutral direction and in clear line of sight. It only switches to a new car
 * after a short lock-on countdown. Start caches the weapon's base angle and facing, and the list
 * of other cars from the race control; it creates two lock-on markers only when this car is first
 * in that list. FixedUpdate picks targets and turns the weapon. Update places and shows the
 * markers. The two share currentTarget, lockingTarget and currentLockingTime.
 */
using UnityEngine;

public class AutoAim : MonoBehaviour {

	public Lockon lockonPrefab;
	public float lockingTime = 0.1f;
	public float maxDistance = 30;
	public float minDistance = 0;
	public float openingAngle = 30;
    public Transform currentTarget;
    public Transform lockingTarget;
    private float currentLockingTime; 
    /// <summary>
    /// Line-of-sight rays stop only on car and floor colliders, so objects on other layers never
    /// block a lock.
    /// </summary>
    const int solidMask = 1 << Layers.Car | 1 << Layers.Floor;
    private Transform weaponTransform;
    private Transform[] otherCars;
    private Transform carTransform;
    private float lastAngle;
    private Lockon currentTargetLockon; 
    private Lockon lockingTargetLockon;
    
    /// <summary>
    /// The weapon's starting local z angle; every aim angle is written back as an offset from it.
    /// </summary>
    private float localRotationBaseAngle;
    private float tipRotation;
    
	// Use this for initialization
	void Start () {
	    
		weaponTransform = transform;
		localRotationBaseAngle = transform.localRotation.eulerAngles.z;
		// A positive x scale adds 180 degrees to the neutral angle, so the weapon is treated as
		// pointing along its local -x axis.
		if (transform.localScale.x > 0)
		{
			tipRotation = 180f;
		}
		else
		{
			tipRotation = 0f;
		}

		// Without a race control the component disables itself, so neither update method ever
		// runs.
		if (SinglePlayerRaceControl.instance == null)
		{
			enabled = false;
			return;
		}
		GameObject[]    allCars = SinglePlayerRaceControl.instance.GetAllCars();
        // Holds every car except this one; the loop below skips the root object of this weapon's
        // hierarchy.
        otherCars = new Transform[allCars.Length-1];
        int i = 0;
        carTransform = transform.root;
        GameObject   ownCar = carTransform.gameObject;
        
        foreach(GameObject other in allCars)
        {
            if (other != ownCar)
            {
                otherCars[i++] = other.transform;
            }
        }
        
		// Only the car at index 0 gets markers; Update returns early for every other car.
		if (ownCar == allCars[0])
		{
	        currentTargetLockon = Instantiate(lockonPrefab) as Lockon;
	        // A negative value hides the marker until a target appears.
	        currentTargetLockon.UpdateGraphics(-1);

	        lockingTargetLockon = Instantiate(lockonPrefab) as Lockon;
	        lockingTargetLockon.UpdateGraphics(-1);
		}
}
	
	void OnDisable () {
		// Both markers are created together, so checking one covers both.
		if (currentTargetLockon != null)
		{
	        currentTargetLockon.UpdateGraphics(-1);
	        lockingTargetLockon.UpdateGraphics(-1);
		}
	}
	
	bool IsTargetValid (  Transform            target, 
	                      float                weaponNeutralAngle, 
	                      float                maxDistanceSqr,
	                      out float            distanceSqr,
	                      out float            angle)
	{
        // The out values are set first so every return path assigns them. On a rejection after
        // measuring, distanceSqr holds the measured distance, not the limit.
        distanceSqr = maxDistanceSqr;
        angle = 0;
	    if (target == null)
	    {
	        return false;
	    }
        Vector3 delta = target.position - weaponTransform.position;
        // Depth is dropped, so distance and angle are measured in the XY plane only.
        delta.z = 0;
        distanceSqr = delta.sqrMagnitude;
        // Compared squared: with minDistance 2, anything closer than a squared distance of 4 is
        // rejected.
        if (distanceSqr > maxDistanceSqr || distanceSqr < minDistance*minDistance)
        {
            return false;
        }
        
        // Signed shortest difference between the neutral direction and the bearing to the car. For
        // example, neutral 350 and bearing 10 give 20.
        float angularDelta = Mathf.DeltaAngle(weaponNeutralAngle, Mathf.Atan2 (delta.y, delta.x)*Mathf.Rad2Deg);
        if (Mathf.Abs(angularDelta) > openingAngle)
        {
            return false;
        }

        RaycastHit  hit;
		Vector3 tipPosition = weaponTransform.position;
		tipPosition.z = 0;
        // The first car or floor hit along the flattened ray must belong to the target's
        // rigidbody; anything else in between blocks it.
        if (Physics.Raycast(tipPosition, delta, out hit, maxDistance, solidMask) && hit.rigidbody != null && hit.rigidbody.transform == target)
        {
            angle = angularDelta;
            return true;
        }
        
        return false;
	}
	
	void Update () {
        if (currentTargetLockon == null)
        {
            //no automaitc aiming for cpu
            return;
        }
        
        if (SinglePlayerRaceControl.instance == null || !SinglePlayerRaceControl.instance.IsRunning())
        {
            currentTargetLockon.UpdateGraphics(-1);
            lockingTargetLockon.UpdateGraphics(-1);
            return;
        }
        
		// A value of 1 draws the confirmed target's marker in its locked state.
		if (currentTarget != null)
		{
			currentTargetLockon.transform.position = currentTarget.position;
			currentTargetLockon.UpdateGraphics(1);
		}
		else
		{
            currentTargetLockon.UpdateGraphics(-1);
		}
		
		if (lockingTarget != null)
		{
			lockingTargetLockon.transform.position = lockingTarget.position;
            // Progress rises from 0 to 1 as the countdown runs. With lockingTime 0.1 and 0.025
            // left, it shows 0.75.
            lockingTargetLockon.UpdateGraphics((lockingTime - currentLockingTime)/lockingTime);
		}
		else
		{
            lockingTargetLockon.UpdateGraphics(-1);
		}
	}
	
	void FixedUpdate () {
        
        if (SinglePlayerRaceControl.instance == null || !SinglePlayerRaceControl.instance.IsRunning())
        {
            return;
        }
        // Wrapped into 0 to 360. For example, 180 + 10 + 200 = 390 becomes 30.
        float weaponNeutralAngle = Mathf.Repeat(tipRotation + localRotationBaseAngle + carTransform.rotation.eulerAngles.z, 360);
        float maxDistSqr = maxDistance*maxDistance;
        
        // While the current target stays valid, maxDistSqr shrinks to its distance. A rival must then
        // be strictly closer, and each accepted car shrinks it again. A lost target gives the
        // full range back.
        float currentTargetAngle = 0;
		//check if current target is still available
        
        if (currentTarget != null && !IsTargetValid(currentTarget, weaponNeutralAngle, maxDistSqr, out maxDistSqr, out currentTargetAngle))
        {
            currentTarget = null;
            // The failed check wrote the lost car's measured distance into maxDistSqr, so the full
            // range must be restored here.
            maxDistSqr = maxDistance*maxDistance;
        }
        // The surviving current target is the best choice until a car passes the shrinking limit.
        Transform closestTarget = currentTarget;
        float     closestTargetAngle = currentTargetAngle;
        
        //search for other possible target;
        foreach(Transform target in otherCars)
        {
            // Already checked above; checking it again would let it replace itself.
            if (target == currentTarget)
                continue;
            float newDistSqr;
            float newAngle;
            if (IsTargetValid(target, weaponNeutralAngle, maxDistSqr, out newDistSqr, out newAngle))
            {
                closestTargetAngle = newAngle;
                maxDistSqr = newDistSqr;
                closestTarget = target;
            }
        }

		// No better car was found, so any pending lock is dropped. The weapon snaps to the current
		// target's angle, or to its base angle (angle 0) when there is no target at all.
		if (currentTarget == closestTarget)
		{
			lockingTarget = null;

			lastAngle = currentTargetAngle;
			weaponTransform.localEulerAngles = new Vector3(0,0, currentTargetAngle+localRotationBaseAngle);
			
			//nothing new to do
			return;
		}
		
		// A different candidate restarts the countdown, so a lock only completes if the same car
		// stays best for lockingTime.
		if (lockingTarget != closestTarget)
		{
			lockingTarget = closestTarget;
			currentLockingTime = lockingTime;
		}
		else
		{
			currentLockingTime -= Time.deltaTime;
			if (currentLockingTime <= 0)
			{
				currentLockingTime = 0;
				// The candidate is promoted, and the sound confirms the lock.
				currentTarget = lockingTarget;
                lockingTarget = null;
                if (currentTargetLockon != null)
                {
                    currentTargetLockon.PlaySound();
                }
			}
			// The blend factor is remaining/(remaining+step). With lockingTime 0.1 and step 0.02,
			// the first step gives 0.08/0.1 = 0.8 of the way to the candidate; on the step that
			// reaches 0 the factor is 0, so the angle holds.
			lastAngle = Mathf.LerpAngle(lastAngle, closestTargetAngle, currentLockingTime/(currentLockingTime + Time.deltaTime));
			weaponTransform.localEulerAngles = new Vector3(0,0, lastAngle+localRotationBaseAngle);
		}
	}
}
