/*
 * Follows a target rigidbody with an orthographic side-view camera. Each FixedUpdate takes the
 * highest enabled CameraRail lying below the target as a ground line, smooths that line, and sets
 * the camera size and position from the target's height above it and its smoothed velocity. Layers
 * are then applied in order: the lag and shake started by StartLag, the zoom near finish, the
 * override written by the StartingCameraAnimation coroutine, and finally aspect scaling. Because
 * the stored size is always aspect-scaled, code that reads it back divides through UnscaledSize.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour 
{
	public Vector3 offset = new Vector3(0,0,-50);
	public Transform target;
	public float speedDamping = 2.0f;
	public float speedPredictionTime = 0.3f;
	public float sizePerHeight = 5.0f;
	public float heightDamping = 3.0f;
	public float verticalMaxCarPositionInCamera = 0.9f;
	public float startSizeX = 4.0f;
	public float velocityFactorSizeX = 0.2f;
	public float cameraSizeVariationSpeed = 1.0f;
	public float minCameraSize = 4.0f, maxCameraSize = 30.0f;
	public float positionXPerVelocityFactor = 0.1f;
	public float cameraXLimitFactor = 1.0f;
	
	private Vector3 currentSpeedPrediction;
	public  float cameraInterpolatedBase;
	private Vector3 shakeOffset = Vector3.zero;
	
	public float startShowDuration = 4.0f;
	public float closeupSize = 4.0f;
	public float cameraWaitTime = 0.5f;
	public float cameraLaggingTime = 2.0f;
	
	public Transform finish;
	
	public Vector3 finishCameraOffset = new Vector3(0,0,-50);
	public float finishCameraSize = 15;
	public float finishRange = 50.0f;
	
	public float baseRatio = 1.5f;
	
	private CameraRail[] cameraRails;
	
	// Use this for initialization
	void Start () 
	{
		// This z shift lasts only until FixedUpdate, which rebuilds the position from offset on
		// every step that has a target.
		transform.Translate(0.0f,0.0f,-500.0f);
		// Rails are collected once here. Rails added later are never seen, and destroyed ones
		// compare as null and are skipped in FixedUpdate.
		Object[] results = GameObject.FindSceneObjectsOfType(typeof(CameraRail));
		cameraRails = new CameraRail[results.Length];
		for (int i=0;i<results.Length;i++)
		{
			cameraRails[i] = results[i] as CameraRail;
		}
		shakeOffset = Vector3.zero;
	}
	
	private bool initialized;
	
	/// <summary>
	/// Waits one physics step so FixedUpdate has set a size, then holds closeupSize at
	/// startingOffset for 1 s. Over startShowDuration it eases the offset to zero, and then grows
	/// the size back to the unscaled size. If closeupSize is already at or above that size, the
	/// growth loop is skipped.
	/// </summary>
	public IEnumerator StartingCameraAnimation(Vector3 startingOffset)
	{
		yield return new WaitForFixedUpdate();
		// The unscaled size to zoom back to.
		float orthographicSize = UnscaledSize();
		overrideSize = true;
		
		overrideSizeValue = closeupSize;
		float time = startShowDuration;
		
		overrideOffset = startingOffset;
		yield return new WaitForSeconds(1);
		
		while (time>0)
		{
			time = Mathf.Max(0, time-Time.deltaTime);
			
			// The blend factor sin((0.5 − t/T)π)·0.5 + 0.5 is 0 at t = T (full startingOffset) and
			// 1 at t = 0 (no offset), with slow ends and a fast middle.
			overrideOffset = Vector3.Lerp(startingOffset, Vector3.zero, Mathf.Sin ((0.5f - time/startShowDuration)*3.1415926f)*0.5f + 0.5f);
			yield return 0;
		}
		
		while(overrideSizeValue < orthographicSize)
		{
			// The rate is the whole size gap per second, so the zoom-out lasts about one second
			// whatever the gap.
			overrideSizeValue = Mathf.MoveTowards(overrideSizeValue, orthographicSize, (orthographicSize - closeupSize)*Time.deltaTime);		
			yield return 0;
		}
		
		overrideSize = false;
	}
	
	public void EndCameraCloseup()
	{
	}
	
	/// <summary>
	/// Written by StartingCameraAnimation and read near the end of FixedUpdate, so the override
	/// wins over the lag and finish adjustments.
	/// </summary>
	private bool overrideSize;
	private float overrideSizeValue;
	private Vector3 overrideOffset;
	
	void FixedUpdate()
	{
		if (!target)
			return;
		
		bool found = false;
		Vector3 targetPosition = target.position;
		float maxHeight = 0;
		// Only rails whose [minX, maxX] contains the target and whose height there is below the
		// target count; the highest of these wins. If none match, cameraInterpolatedBase keeps its
		// last value.
		for (int i=0;i<cameraRails.Length;i++)
		{
			CameraRail rail = cameraRails[i];
			if (rail==null || !rail.enabled)
				continue;
			
			if (targetPosition.x>=rail.minX && targetPosition.x<=rail.maxX)
			{
				float height = rail.GetHeightAt(targetPosition.x);
				if (height<targetPosition.y)
				{
					if (!found)
					{
						maxHeight = height;
						found = true;
					}
					else
					{
						maxHeight = Mathf.Max(maxHeight, height);
					}
				}
			}
		}
		
		if (found)
		{
			// The first matching frame snaps the position and base, so the camera does not lerp in
			// from its starting place.
			if (!initialized)
			{
				transform.position = targetPosition;
				cameraInterpolatedBase = maxHeight;
				initialized = true;
			}
			// With heightDamping 3 and a 0.02 s step, the base moves 6% of the remaining gap each
			// step.
			cameraInterpolatedBase = Mathf.Lerp(cameraInterpolatedBase, maxHeight, heightDamping * Time.deltaTime);
		}
		
		float relativeCarPosition = targetPosition.y - cameraInterpolatedBase;
		currentSpeedPrediction = Vector3.Lerp(currentSpeedPrediction, 
												target.rigidbody.velocity, 
												speedDamping*Time.deltaTime);
		// Example: base 0, car y 9, verticalMax 0.9 gives top = 10 (plus upward speed × 0.3).
		// Bottom is (10 − 0) × 0.5 = 5. Forward speed 20 gives velocitySizeX = 4 + 20 × 0.2 = 8,
		// so cameraSize = clamp(max(8, 5), 4, 30) = 8.
		float velocityDependentTopCameraPosition = cameraInterpolatedBase 
													+ relativeCarPosition / verticalMaxCarPositionInCamera
													+ Mathf.Max(0, currentSpeedPrediction.y) * speedPredictionTime;
		float velocityDependentBottomCameraPosition = (velocityDependentTopCameraPosition 
														- cameraInterpolatedBase)*0.5f;
		float velocitySizeX = startSizeX+Mathf.Max(0, currentSpeedPrediction.x)*velocityFactorSizeX;
		float cameraSize = Mathf.Clamp( 
							              Mathf.Max(velocitySizeX, velocityDependentBottomCameraPosition),
			                              minCameraSize, 
			                              maxCameraSize);
		
		// currentLaggingTime counts down from wait + lag. While it is above cameraLaggingTime, the
		// pose is frozen with shake. Below that, the stored pose blends toward the live one.
		if (currentLaggingTime>0)
		{
			currentLaggingTime -= Time.deltaTime;
			if (currentLaggingTime<cameraLaggingTime)
			{
				float k = currentLaggingTime/cameraLaggingTime;
				// k runs from 1 to 0, so the stored size starts frozen and ends at the live size.
				// Since the stored value is fed back each step, the catch-up is progressive.
				storedCameraSize = Mathf.Lerp (cameraSize, storedCameraSize, k);
				camera.orthographicSize = storedCameraSize;
				Vector2 cameraPosition = new Vector2(
					target.position.x+positionXPerVelocityFactor*currentSpeedPrediction.x,
				 	Mathf.Max(cameraInterpolatedBase+cameraSize, 
				 			  velocityDependentTopCameraPosition - cameraSize));		
				storedCameraPosition = Vector2.Lerp (cameraPosition, storedCameraPosition, k);
				transform.position = offset + new Vector3(storedCameraPosition.x, storedCameraPosition.y, target.position.z) + shakeOffset;
			}
			else
			{
				// Shake amplitude k falls linearly from 2 at the start of the wait to 0 when it
				// ends.
				float k = 2*(currentLaggingTime - cameraLaggingTime)/cameraWaitTime;
				camera.orthographicSize = storedCameraSize;
				shakeOffset.x = k*Random.Range(-1.0f,1.0f);
				shakeOffset.y = k*Random.Range(-1.0f,1.0f);
				transform.position = offset + new Vector3(storedCameraPosition.x, storedCameraPosition.y, target.position.z) + shakeOffset;
			}
		}
		else
		{
			camera.orthographicSize = cameraSize;
			// The velocity lead is clamped to ±cameraSize × cameraXLimitFactor.
			float cameraXPosition = Mathf.Clamp(positionXPerVelocityFactor*currentSpeedPrediction.x, -cameraSize * cameraXLimitFactor, cameraSize * cameraXLimitFactor);
			// The y value is max(base + size, top − size). The first term keeps the bottom edge at
			// or above the rail base, and the second keeps the top edge at or above the computed
			// top.
			transform.position = offset + new Vector3(target.position.x+cameraXPosition, 
				Mathf.Max(cameraInterpolatedBase+cameraSize, 
				 			  velocityDependentTopCameraPosition - cameraSize), 
			                          target.position.z) + shakeOffset;
		}
		
		if (finish!=null)
		{
			// k ramps from 0 to 1 as the camera moves from finishRange before the finish to the
			// finish itself. For example, with range 50, finish at x 100 and camera at x 75, k =
			// 0.5. x is also capped at the finish camera's x.
			float k = Mathf.Clamp01((transform.position.x + finishRange - finish.position.x) / finishRange);
			if (k>0)
			{
				Vector3 finishCameraPosition = finish.position + finishCameraOffset;
				camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, finishCameraSize, k);
				Vector3 p = transform.position;
				p.x = Mathf.Min(p.x, finishCameraPosition.x);
				p.y = Mathf.Lerp(p.y, finishCameraPosition.y, k);
				transform.position = p;
			}
		}
		
		if (overrideSize == true)
		{
			camera.orthographicSize = overrideSizeValue;
			transform.position += overrideOffset;
		}
		
		// Aspect scaling is applied last, to a freshly computed size on every step, so it does not
		// compound.
		camera.orthographicSize = camera.orthographicSize*baseRatio/camera.pixelWidth*camera.pixelHeight;
	}

	private float currentLaggingTime = 0;
	private Vector2 storedCameraPosition;
	private float storedCameraSize;
	
	/// <summary>
	/// Stores the pose without offset and shake so the lag phase reproduces the same position. The
	/// stored size is unscaled because FixedUpdate scales it again.
	/// </summary>
	public void StartLag()
	{
		currentLaggingTime = cameraWaitTime + cameraLaggingTime;
		storedCameraPosition = transform.position - offset - shakeOffset;
		// Unscaled, since FixedUpdate applies the aspect scaling again.
		storedCameraSize = UnscaledSize();
	}

	// Undoes the aspect scaling applied at the end of FixedUpdate.
	private float UnscaledSize()
	{
		// Inverse of the final step in FixedUpdate. For example, at 1920×1080 it divides by
		// 0.84375.
		return camera.orthographicSize/(baseRatio/camera.pixelWidth*camera.pixelHeight);
	}
}
