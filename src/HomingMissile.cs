/*
 * A missile that flies straight at a fixed speed until timeToActivate passes. After that, each
 * frame it steers toward the nearest car in range other than its source. Start is a coroutine: it
 * runs the base setup, caches the car list, waits, then sets isActive, which Update reads.
 */
using UnityEngine;
using System.Collections;

public class HomingMissile : Missile2 {

    public float maxDetectionDistance = 50;
    public float maxRadiansPerSecond;
    public float timeToActivate = 1;
    public float speedBeforeActivation = 1.05f;
    public float speedAfterActivation = 1.1f;
    
    private GameObject[] allCars;
    private float maxDetectionDistanceSquared;
    private GameObject target;
    private float minDist;
    private bool isActive;

    // Use this for initialization
	IEnumerator Start () {
        // Set before the base setup runs.
        lifeTime = 20;
        base.Start();
        maxDetectionDistanceSquared = maxDetectionDistance*maxDetectionDistance;
        allCars = SinglePlayerRaceControl.instance.GetAllCars();
        
        yield return new WaitForSeconds(timeToActivate);
        isActive = true;
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
        if (isActive)
        {
            Vector3 position  = transform.position;
            
            // The search restarts every frame, but target is only replaced, never cleared, so a
            // car that leaves range is still chased.
            minDist = float.MaxValue;
            for (int i=0; i<allCars.Length; i++)
            {
                if (allCars[i] == null || allCars[i] == source)
                    continue;
                Vector3 otherPosition = allCars[i].transform.position;
                float dist = (otherPosition - position).sqrMagnitude;
                // A car must be nearer than both the best so far and the range. With range 50, a
                // car at squared distance 3600 is skipped because the limit is 2500.
                if (dist < Mathf.Min(minDist,maxDetectionDistanceSquared))
                {
                    minDist = dist;
                    target = allCars[i];
                }
            }
            if (target != null)
            {
                Vector3 targetSpeed = (target.transform.position - transform.position).normalized * speedAfterActivation;
                // Turns the velocity by at most maxRadiansPerSecond times the step, and changes
                // its length by at most 1 per call.
                speed = Vector3.RotateTowards(speed, targetSpeed, maxRadiansPerSecond * Time.deltaTime, 1);
                speedMagnitude = speed.magnitude;
                // The missile is rotated to face its direction of motion.
                transform.rotation = Quaternion.Euler(0,0,Mathf.Rad2Deg*Mathf.Atan2(speed.y, speed.x));
            }
        }
        else
        {
            // Before activation the direction is kept, but the speed is pinned to
            // speedBeforeActivation.
            speed = speed.normalized * speedBeforeActivation;
            speedMagnitude = speedBeforeActivation;
        }
	}
}
