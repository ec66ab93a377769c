/*
 * Runs a side-view car by pushing its rigidbody with acceleration forces instead of wheel motor
 * torque; the WheelColliders supply ground contact, braking and wheel spin for the graphics.
 * FixedUpdate reads CarInput, drives the car while a drive wheel is grounded, applies downforce or
 * air rotation, counts full turns made in the air and converts them to nitro time on landing, and
 * applies nitro, consumable and trigger-zone boosts. Update only moves the wheel graphics and
 * toggles boost and damage-smoke effects. OnDeath spawns an explosion and debris, moves the car to
 * a checkpoint or to the ground below it, and hands it to a new Respawner.
 */
using UnityEngine;

public class CarControlNoTorque : MonoBehaviour 
{
	/// <summary>
	/// Bits 10 and 11, so the respawn raycast hits only layers 10 and 11.
	/// </summary>
	private const int groundLayerMask = 1024+2048;
	
	public RuntimeWheel[] wheels;
	/// <summary>
	/// One entry per wheel, holding that wheel graphic's direct children tagged "Rotate"; an entry
	/// stays null when there are none, and Update skips it.
	/// </summary>
	public Transform[][] rotatingParts;
	public float acceleration = 7.0f;
	public Vector3 centerOfMass = new Vector3(0,-0.5f, 0);
	public float rotationTorque = 10.0f;
	public float topSpeed = 20.0f; //m/s
	public float topSpeedFullTorque = 1f; //m/s	
	public float stabilityDownforce;
	public float boostForce = 10f;
   	public float boostTimePerFlip = 1f;

	float enginePower; //HP	
	/// <summary>
	/// With the defaults (acceleration 7, topSpeed 20, topSpeedFullTorque 1), Start gives
	/// dragAcceleration = 7/19 ≈ 0.37 and enginePower ≈ 7.37, so the drive push falls from 7 at
	/// speed 1 to 0 at speed 20.
	/// </summary>
	float dragAcceleration; //N/m	
	CarInput input;
	Destructible life;
	Rigidbody carRigidbody;
	
	public ParticleEmitter boostParticleSystem;
	public ParticleEmitter boostParticleSystem2;
	public ParticleEmitter smokeParticleSystem;	
	
	private AudioSource smokeSound;
	
	private float accelerationCooldown = 1.0f;
   	/// <summary>
   	/// Counts down from accelerationCooldown while a drive wheel is grounded and resets when none
   	/// is; the push is scaled by 1 − accelerationTime/accelerationCooldown, so 0.25 s after
   	/// touchdown it runs at a quarter.
   	/// </summary>
   	private float accelerationTime;
	
	[HideInInspector]
	public bool hasCollided = true; // little hack to avoid flipping while falling on the map
	
	private float lastAngle;
	/// <summary>
	/// Signed sum of z rotation during the current airborne stretch; it restarts whenever
	/// hasCollided is set or the spin direction reverses.
	/// </summary>
	private float totalRotation;
	
	public float currentBoostTime;
   	/// <summary>
   	/// Full turns completed in the air and not yet converted; they become currentBoostTime only
   	/// once every wheel is grounded.
   	/// </summary>
   	public int boostCount;
	
	/// <summary>
	/// Read by SetupGraphicsDepth during Start and by the shield placement, so OffsetGraphicsDepth
	/// has to be called before Start for it to move the graphics.
	/// </summary>
	private float zOffset;
	
	public bool isGrounded = true;
	public bool isFullyGrounded = true;
	public float rotationTolerance = 60;
	
	public bool isSimulating = true;
	public float percentageToShowSmoke = 0.3f;
	/// <summary>
	/// Makes OnDeath run once per physics step even when several callers hit it; FixedUpdate clears
	/// it at the end of each step.
	/// </summary>
	private bool explodedThisFrame;
	public Transform explosionPrefab;

	public PlayerSoundController playerSound;
	
	/// <summary>
	/// Filled by SetSimulationDisabled; SetSimulationEnabled walks this array, so it needs an
	/// earlier disable call.
	/// </summary>
	private Renderer[] renderers;
	
	private CarStatsInRace stats;

	public CarUseOne weaponChooser;

	private float invisibleBoostPower;	
	/// <summary>
	/// Set by OnTriggerStay and zeroed after use at the end of FixedUpdate, so the push lasts only
	/// while the car stays in the zone; the minimum speed is kept squared to compare against
	/// sqrMagnitude.
	/// </summary>
	private float invisibleBoostMinSpeedSqr;
	
	public bool finished = false;
	
	/// <summary>
	/// Set to 0.5 s by OnDeath; air-rotation torque is skipped until it runs out.
	/// </summary>
	private float ignoreRotationTimer;	
	private bool allNitroRule;
		
	public GameObject explodedPrefab;
	private GameObject explodedPart;
		
	public bool useShieldConsumable;
	public bool useMissilesConsumable;
	public bool useBoostConsumable;
	/// <summary>
	/// Seconds of extra boost from the boost consumable; it counts down only while the race is
	/// running.
	/// </summary>
	private float boostConsumableTime;
	
	private Transform extraWeapon;
		
	public GameObject shieldPrefab;
	
	void Start () 
	{			
		CarSetupNoTorque setup = GetComponent<CarSetupNoTorque>();
		
		if (setup)
		{
			// Called first so that any values it sets are in place before centerOfMass is applied
			// and drag and power are derived below.
			setup.Setup();
		}
		
		rigidbody.centerOfMass = centerOfMass;
		
		dragAcceleration = acceleration * topSpeedFullTorque/(topSpeed - topSpeedFullTorque);
		enginePower = dragAcceleration * topSpeed;
		input = GetComponent<CarInput>();
		life = GetComponent<Destructible>();
		carRigidbody = rigidbody;
		
		// The car starts with no drive push and ramps up over accelerationCooldown once grounded.
		accelerationTime = accelerationCooldown;
		
		SetupGraphicsDepth();
		
		CheckRotatingParts();
		
		smokeSound = audio;
		
		stats = GetComponent<CarStatsInRace>();
		// Requires a child named "Weapon" carrying CarUseOne; SetupGraphicsDepth relies on it too.
		weaponChooser = transform.FindChild("Weapon").GetComponent<CarUseOne>();
		
		extraWeapon = transform.FindChild("ExtraWeapon");
		
		invisibleBoostPower = 0;
		invisibleBoostMinSpeedSqr = 0;
		
		finished = false;		
		
		if ((SinglePlayerRaceControl.instance != null) && (SinglePlayerRaceControl.instance.raceSettings != null))
		{			
			// Left false when there is no race control or race settings.
			allNitroRule = SinglePlayerRaceControl.instance && SinglePlayerRaceControl.instance.raceSettings != null && SinglePlayerRaceControl.instance.raceSettings.raceDefinition.specialRule == SpecialRule.AllNitro;			
		}
		
		if (useMissilesConsumable)
		{
			
			// With a second weapon option, that option is selected and ChangeAmmo(5) is called on
			// it; otherwise the only option's ammo is set to 6.
			if (weaponChooser.options.Length > 1)
			{
				weaponChooser.SetIndex(1);				
				weaponChooser.GetOption(1).GetComponent<WeaponFire>().ChangeAmmo(5);
			}
			else
			{
				weaponChooser.GetOption(0).GetComponent<WeaponFire>().SetCurrentAmmo(6);
			}
		}
		
		if (useShieldConsumable)
		{			
			GetComponent<Destructible>().SetShieldLife();
			
			if (shieldPrefab != null)
			{
				GameObject shield = Instantiate(shieldPrefab) as GameObject;
				
				shield.transform.parent = transform;
				// Parented to the car at the same depth offset as the rest of the graphics.
				shield.transform.localPosition = new Vector3(0, 0, zOffset);
				shield.transform.localRotation = Quaternion.identity;
			}
		}
		
		if (useBoostConsumable)
		{
			boostConsumableTime = 10;
			
			// Recolours both boost emitters; the nitro colours come back when the timer reaches
			// zero or the car dies.
			boostParticleSystem.GetComponent<ParticleAnimator>().colorAnimation = GlobalVars.specialNitroColorMain;
			boostParticleSystem2.GetComponent<ParticleAnimator>().colorAnimation = GlobalVars.specialNitroColorSecond;			
		}
	}
	
	public void CheckRotatingParts()
	{
		// Two passes over each wheel's children, one counting "Rotate" tags and one filling, so
		// each array has exactly the tagged count; only direct children are checked.
		rotatingParts = new Transform[wheels.Length][];
		
		for (int j=0; j < wheels.Length; j++)
		{
			int count = 0;
			Transform graphics = wheels[j].wheelGraphic;

	        for (int i=0; i < graphics.childCount; i++)
	        {        
				Transform child = graphics.GetChild(i);
				if (child.CompareTag("Rotate"))   
				{
					count++;
				}				
			}
			
			if (count > 0)
			{
				rotatingParts[j] = new Transform[count];
				
				count = 0;			

		        for (int i=0; i < graphics.childCount; i++)
		        {
					Transform child = graphics.GetChild(i);
					if (child.CompareTag("Rotate"))   
					{
						rotatingParts[j][count++] = child;
					}				
				}				
			}			
		}
	}
	
	public void OffsetGraphicsDepth(float zOffset)
	{
		this.zOffset = zOffset;
	}
	
	private void SetupGraphicsDepth()
	{
		Vector3 pos;
		
		// BodyGraphics, Wheels and Weapon must exist, since they are used without a null check;
		// the other children are optional. Each call adds zOffset again to the current z.
		Transform graphics = transform.FindChild("BodyGraphics");
		pos = graphics.localPosition;
		pos.z += zOffset;
		graphics.localPosition = pos;
		
		graphics = transform.FindChild("Accessories");
		if (graphics != null)
		{
			pos = graphics.localPosition;
			pos.z += zOffset;
			graphics.localPosition = pos;
		}
		
		graphics = transform.FindChild("Particles");
		if (graphics != null)
		{
			pos = graphics.localPosition;
			pos.z += zOffset;
			graphics.localPosition = pos;
		}
		
		graphics = transform.FindChild("Decals");
		if (graphics != null)
		{
			pos = graphics.localPosition;
			pos.z += zOffset;
			graphics.localPosition = pos;
		}
		
		graphics = transform.FindChild("Strips");
		if (graphics != null)
		{
			pos = graphics.localPosition;
			pos.z += zOffset;
			graphics.localPosition = pos;
		}

		graphics = transform.FindChild("ExtraWeapon");
		if (graphics != null)
		{
			pos = graphics.localPosition;
			pos.z += zOffset;
			graphics.localPosition = pos;
		}

		graphics = transform.FindChild("Wheels");		
		pos = graphics.localPosition;
		pos.z += zOffset;
		graphics.localPosition = pos;
		
		graphics = transform.FindChild("Weapon");		
		pos = graphics.localPosition;
		pos.z += zOffset;
		graphics.localPosition = pos;
	}
	
	public void OnBadLand()
	{	
		// Ignored while the car is hidden by SetSimulationDisabled.
		if (isSimulating)		
			OnDeath();
	}
	
	private void HideExploded()
	{
		if (explodedPart != null)
		{
			explodedPart.SetActiveRecursively(false);
		}
	}
	
	public void OnDeath()
	{		
		if (explodedThisFrame)
		{
			// A second death in the same physics step is dropped.
			return;
		}
		
		explodedThisFrame = true;		
		
		if (stats != null)
		{
			stats.deathCount++;
		}
		
		Vector3 deathPosition = transform.position;
		Vector3 spawnPosition = deathPosition;
		// The explosion is spawned at z = −40, keeping the death point's x and y.
		spawnPosition.z = -40;
			
		if (explosionPrefab != null)
		{
			ObjectPool.Create(explosionPrefab.gameObject, spawnPosition);
		}
		
		if (explodedPrefab != null)
		{
			// One debris object per car, created on the first death and reactivated on later ones.
			if (explodedPart == null)
			{
				explodedPart = Instantiate(explodedPrefab) as GameObject;
			}
			else
			{
				explodedPart.SetActiveRecursively(true);
			}
			
			Rigidbody rigidbody = explodedPart.rigidbody;
			
			rigidbody.position = deathPosition;
			
			// Gives x in [−10, 10] and y in [10, 30], so the debris always starts upward.
			Vector2 direction = 10 * Random.insideUnitCircle;			
			direction.y += 20;
			
			rigidbody.velocity = direction;
			rigidbody.angularVelocity = new Vector3(0, 0, Random.Range(-20f, 20f));
									
			// Clearing the pending call first means a second death within 5 s restarts the hide
			// timer.
			CancelInvoke("HideExploded");
			Invoke("HideExploded", 5);
		}
		
		// On a bonus track an AI car at zero life is destroyed instead of respawned, and the rest
		// of the method is skipped.
		if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.BonusTrack &&
			transform.root.gameObject != SinglePlayerRaceControl.instance.GetPlayerCar() &&
			GetComponent<Destructible>().currentLife == 0)
		{							
			transform.root.gameObject.SetActiveRecursively(false);
			Destroy(transform.root.gameObject);
			
			return;
		}
		
		// A checkpoint area within 1 unit of the death point decides the respawn spot; otherwise
		// the car is dropped onto the ground below.
		Collider[] checkPointsAreas = Physics.OverlapSphere(deathPosition, 1, 1 << Layers.CheckPointAreas);
		
		if (checkPointsAreas.Length > 0)
		{			
			transform.position = checkPointsAreas[0].GetComponent<CheckPointArea>().respawnPosition;
			transform.rotation = Quaternion.identity;						
		}
		else
		{
	        RaycastHit hitInfo;
	        
	        // Cast starts 0.5 above the death point so ground level with the car is still hit;
	        // when nothing is hit the car keeps its position.
	        if (Physics.Raycast(deathPosition + Vector3.up * 0.5f, Vector3.down, out hitInfo, Mathf.Infinity, groundLayerMask))
	        {
	            transform.position = hitInfo.point + hitInfo.normal;                       	
	            // Rotates the car's up axis onto the surface normal: a normal of (0, 1) gives 0°,
	            // and (−0.71, 0.71) gives 45°.
	            transform.rotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * Mathf.Atan2(-hitInfo.normal.x, hitInfo.normal.y));    	            
	        }
		}
		
		// Velocity cannot be set on a kinematic body.
		if (!rigidbody.isKinematic)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		
		boostCount = 0;
		currentBoostTime = 0;
		// Ends the consumable boost early and restores the normal nitro colours.
		if (boostConsumableTime > 0)
		{
			boostConsumableTime = 0;
			boostParticleSystem.GetComponent<ParticleAnimator>().colorAnimation = GlobalVars.nitroColorMain;
			boostParticleSystem2.GetComponent<ParticleAnimator>().colorAnimation = GlobalVars.nitroColorSecond;
		}
		
		totalRotation = 0;
		
		CameraControl cam = Camera.main.GetComponent<CameraControl>();
		
		// Camera lag starts only when the main camera follows this car.
		if (cam.target == transform)
		{
			cam.StartLag();
		}
		
		accelerationTime = accelerationCooldown;
		
		ignoreRotationTimer = 0.5f;
					
		// The respawn sequence itself is left to a new Respawner object targeting this car.
		GameObject respawnerObject = new GameObject();
		Respawner respawner = respawnerObject.AddComponent<Respawner>();
		respawner.target = gameObject;
	}
	
	public void SetFinished()
	{
		finished = true;
		// Stays invincible afterwards, because SetSimulationEnabled clears invincibility only for
		// cars that have not finished.
		life.invincible = true;
	}
	
	public void SetSimulationEnabled()
	{
		isSimulating = true;
		enabled = true;
		
		// Reactivates the renderer objects gathered by the last SetSimulationDisabled.
		foreach(Renderer rend in renderers)
		{			
			rend.gameObject.active = true;
		}
		
		if (weaponChooser != null)
		{
			AutoAim auto = weaponChooser.GetSelected().GetComponent<AutoAim>();
			
			if (auto != null)
			{
				auto.enabled = true;
			}
		}
		
		if (extraWeapon != null)
		{
			AutoAim auto = extraWeapon.GetComponent<AutoAim>();
			
			if (auto != null)
			{
				auto.enabled = true;
			}
		}
		
		if (!finished)
		{
			life.invincible = false;
		}
	}
	
	public void SetSimulationDisabled()
	{
		isSimulating = false;
		
		if (smokeParticleSystem != null)
		{
			smokeParticleSystem.emit = false;
			if (smokeSound != null)
			{
				smokeSound.Stop();
			}
		}
		
		if (boostParticleSystem != null)
		{
			boostParticleSystem.emit = false;
		}
		if (boostParticleSystem2 != null)
		{
			boostParticleSystem2.emit = false;
		}
		
		// Disabling the component stops Unity from calling Update and FixedUpdate until
		// SetSimulationEnabled.
		enabled = false;
		
		// Collected here so SetSimulationEnabled can later reactivate the same objects.
		renderers = GetComponentsInChildren<Renderer>();
		
		foreach(Renderer rend in renderers)
		{			
			rend.gameObject.active = false;
		}
		
		if (weaponChooser != null)
		{
			AutoAim auto = weaponChooser.GetSelected().GetComponent<AutoAim>();
			
			if (auto != null)
			{
				auto.enabled = false;
			}
		}
		
		if (extraWeapon != null)
		{
			AutoAim auto = extraWeapon.GetComponent<AutoAim>();
			
			if (auto != null)
			{
				auto.enabled = false;
			}
			
			CarInput input = extraWeapon.GetComponent<CarInput>();
			
			if (input != null)
			{
				// CarInput.Reset sets accelerate to −1 and rotate and shoot to 0.
				input.Reset();
			}
		}
		
		life.invincible = true;		
	}
	
	void Update ()  
	{
		// Nothing is animated while hidden or while the game is paused with timeScale 0.
		if (!isSimulating || Time.timeScale == 0)
		{
			return;
		}
		
		for (int i=0; i < wheels.Length; i++)
		{
			Transform graphics = wheels[i].wheelGraphic;
			WheelCollider wheelCollider = wheels[i].wheelCollider;
			
			WheelHit hitInfo;
			
			if (wheelCollider.GetGroundHit(out hitInfo))
			{		
				Debug.DrawRay(hitInfo.point, Vector3.up);
        		Vector3 tempPos = graphics.localPosition;    
        		tempPos.y = wheelCollider.transform.localPosition.y + wheelCollider.radius + wheelCollider.transform.InverseTransformPoint(hitInfo.point).y;
				graphics.localPosition = tempPos;												
			}
			else                                 
			{				
				Vector3 tempPos = wheelCollider.transform.position + -wheelCollider.transform.up * wheelCollider.suspensionDistance;
				
				// Keeps the graphic's own depth, since the suspension drop is computed in world
				// space.
				tempPos.z = graphics.position.z;
	          	graphics.position = tempPos;	          		
	        }
    		
			if (rotatingParts[i] != null)
			{
				// The angle is built once per wheel and applied to each of its rotating children.
				Quaternion quat = Quaternion.Euler(0, 0, -Time.deltaTime * wheelCollider.rpm * 6);
		        for (int j=0; j < rotatingParts[i].Length; j++)
		        {        
					rotatingParts[i][j].localRotation *= quat;
		        }
			}
		}
		
		// Emitters run while either nitro or the consumable boost is active.
		if (currentBoostTime > 0 || boostConsumableTime > 0)
		{
			if (boostParticleSystem != null)
			{
				boostParticleSystem.emit = true;
			}
			if (boostParticleSystem2 != null)
			{
				boostParticleSystem2.emit = true;
			}
		}
		else
		{
			if (boostParticleSystem != null)
			{
				boostParticleSystem.emit = false;
			}
			if (boostParticleSystem2 != null)
			{
				boostParticleSystem2.emit = false;
			}
		}
		
		if (smokeParticleSystem != null)
		{
			float currentLife = life.GetRelativeLife();
			if (currentLife < percentageToShowSmoke)
			{
				smokeParticleSystem.emit = true;
				
				float speed = carRigidbody.velocity.magnitude;
				
				// Emission and volume grow as life falls below the threshold; at threshold 0.3,
				// life 0.15 and speed 10 this gives maxEmission (40 + 200)·0.5 = 120, maxEnergy
				// 3.5 and volume 0.25.
				smokeParticleSystem.maxEmission = (40 + 20 * speed)* (percentageToShowSmoke - currentLife) / percentageToShowSmoke;
				smokeParticleSystem.maxEnergy = Mathf.Max(4 - speed * 0.05f, 0.2f);
				
				if (smokeSound != null)
				{
					if (!smokeSound.isPlaying)
					{
						smokeSound.Play();
					}
					
					smokeSound.audio.volume = 0.5f * (percentageToShowSmoke - currentLife) / percentageToShowSmoke;
				}
			}
			else
			{
				smokeParticleSystem.emit = false;				
				
				if (smokeSound != null)
				{
					smokeSound.Stop();
				}
			}
		}
		
		// Editor-only shortcut on macOS that kills the player's car.
		if (Input.GetButton("DebugSelfDestruct") && Application.platform == RuntimePlatform.OSXEditor && this.gameObject == SinglePlayerRaceControl.instance.GetPlayerCar())
		{
			OnDeath();
		}			
	}
   
   void FixedUpdate()
   {	                                       	    	
    	if (!isSimulating)
    	{
    		return;
    	}
    	
    	//Begin with the acceleration.
    	
		bool driveWheelGrounded = false;
		isGrounded = false;
		// Starts true and is ANDed per wheel, so it stays true only when every wheel is grounded.
		isFullyGrounded = true;
		
		float speed = 0f;
		
    	for (int i=0; i < wheels.Length; i++)
		{
			if (wheels[i].driveWheel && wheels[i].wheelCollider.isGrounded)
			{				
				// Signed and taken from the fastest grounded drive wheel, so rolling backwards
				// gives a negative value.
				speed = Mathf.Max(speed, Mathf.PI * wheels[i].wheelCollider.rpm / 30 * wheels[i].wheelCollider.radius);
				driveWheelGrounded = true;
			}
			isGrounded |= wheels[i].wheelCollider.isGrounded;
			isFullyGrounded &= wheels[i].wheelCollider.isGrounded;
		}
				
		if (playerSound != null)
		{
			if (isFullyGrounded)
			{
				playerSound.SetEngineLevel(Mathf.Clamp01(speed/topSpeed));
			}
			else
			{
				playerSound.SetEngineFree();
			}
		}
		
		float impulse = 0f;
		float throttle = input.accelerate;
				
		if (driveWheelGrounded)
		{	
			// Counts down only while a drive wheel touches ground; leaving the ground resets it
			// below, so each landing ramps the push again.
			accelerationTime = Mathf.Max(accelerationTime - Time.deltaTime, 0);						
					
			if (throttle > 0)
			{	
				
				if (speed > topSpeedFullTorque)
				{
					// Same curve as CarControl: enginePower/speed less drag, never below zero.
					impulse = Mathf.Max(0, (enginePower / speed) - dragAcceleration);
				}
				else
				{
					impulse = acceleration;
				}	
					
				impulse *= 1.0f - (accelerationTime/accelerationCooldown);		
			}

			rigidbody.AddRelativeForce(impulse, 0, 0, ForceMode.Acceleration);
		}
		else
		{
			accelerationTime = accelerationCooldown;	
		}
		
		for (int i=0; i < wheels.Length; i++)
		{
			WheelCollider wheelCollider = wheels[i].wheelCollider;								
			
			// A negative throttle brakes with each wheel's own brakeTorque; otherwise brakes are
			// released every step.
			if (throttle < 0)
			{
				wheelCollider.brakeTorque = wheels[i].brakeTorque;
			}
			else
			{
				wheelCollider.brakeTorque = 0;
			}
		}
		
		ignoreRotationTimer = Mathf.Max(0, ignoreRotationTimer - Time.deltaTime);
		if (isGrounded)
		{			
    		rigidbody.AddForce(0, -stabilityDownforce, 0);
		}
		else if (ignoreRotationTimer <= 0)
		{
			// Uses a constant near 1/60 rather than Time.deltaTime, so torque per step does not
			// change with the fixed timestep.
			rigidbody.AddRelativeTorque(0, 0, input.rotate * 0.0166666f * rotationTorque);									
		}
			  
		if(hasCollided)
		{
			totalRotation = 0;
		}
		else
		{
			
			float prevRotation = totalRotation;
			
			float deltaAngle = Mathf.DeltaAngle(lastAngle, transform.eulerAngles.z);
			
			// Reversing spin direction restarts the count from this step's delta; Mathf.Sign
			// returns 1 for 0, so a zero total counts as positive.
			if (Mathf.Sign(deltaAngle) * Mathf.Sign(totalRotation) == -1)
			{				
				totalRotation = deltaAngle;
			}
			else
			{
				totalRotation += deltaAngle;
			}
			
			// A turn counts rotationTolerance degrees early: with tolerance 60, a total of 300°
			// gives turnCount 1.
			int turnCount = Mathf.FloorToInt((Mathf.Abs(totalRotation) + rotationTolerance)/ 360.0f);
			
			// Fires only on the step that crosses the threshold: going from 295° to 300° counts,
			// from 300° to 305° does not, since 300 is not below 300.
			if(turnCount > 0 && Mathf.Abs(prevRotation) < turnCount * 360 - rotationTolerance)
			{
				boostCount++;
				if (playerSound)
				{
					playerSound.OnFlipOnAir();
				}
			}
		}
		
		lastAngle = transform.eulerAngles.z;
		
		if(isFullyGrounded && boostCount > 0)
		{			
			// Each flip adds boostTimePerFlip seconds, so two flips with the default give 2 s of
			// nitro.
			currentBoostTime += boostCount * boostTimePerFlip;
			
			if (stats != null)
			{
				stats.flipCount+= boostCount;
			}
			
			SendMessage("OnFlip", boostCount, SendMessageOptions.DontRequireReceiver);
			
			if (playerSound != null)
			{
				playerSound.OnStartNitro();
			}						
			
			boostCount = 0;
		}
		
		bool specialNitro = allNitroRule && SinglePlayerRaceControl.instance.IsRunning();				
		// Under the AllNitro rule nitro is topped up by 500 s whenever it falls below 100 while
		// the race runs.
		if (currentBoostTime < 100f && specialNitro)
		{
			currentBoostTime += 500;
		}
		
		if(currentBoostTime>0)
		{
			currentBoostTime = Mathf.Max(currentBoostTime-Time.deltaTime, 0);
			
			if (currentBoostTime == 0 && playerSound != null)
			{
				playerSound.OnEndNitro();
			}
			
			// Nitro time runs down in the air too, but pushes only when every wheel is grounded.
			if (isFullyGrounded)
			{
				rigidbody.AddRelativeForce(boostForce, 0, 0, ForceMode.Acceleration);
			}
		}
		
		// The tank's ten seconds run only while the race does, so they begin at go.
		if (boostConsumableTime > 0 && SinglePlayerRaceControl.instance.IsRunning())
		{
			boostConsumableTime = Mathf.Max(boostConsumableTime-Time.deltaTime, 0);
			
			if (boostConsumableTime == 0)
			{
				boostParticleSystem.GetComponent<ParticleAnimator>().colorAnimation = GlobalVars.nitroColorMain;
				boostParticleSystem2.GetComponent<ParticleAnimator>().colorAnimation = GlobalVars.nitroColorSecond;
			}
			
			if (isFullyGrounded)
			{
				// A fixed forward acceleration of 40 is applied while the consumable boost lasts.
				rigidbody.AddRelativeForce(40, 0, 0, ForceMode.Acceleration);								
			}
		}
		
		if (invisibleBoostPower > 0)
		{			
			// Pushes only while the car is slower than the zone's minimum speed.
			if (rigidbody.velocity.sqrMagnitude < invisibleBoostMinSpeedSqr)
			{
				rigidbody.AddRelativeForce(invisibleBoostPower, 0, 0, ForceMode.Acceleration);				
			}			
		}
										
		// Per-step flags are cleared last, so collisions and triggers reported after this step are
		// seen by the next FixedUpdate.
		hasCollided = false;	
		explodedThisFrame = false;
		
		invisibleBoostPower = 0;
	}	
	
	void OnCollisionStay(Collision collision)
	{				
		if (collision.gameObject.layer != Layers.Bullet)
		{
			// Bullet hits do not interrupt flip counting.
			hasCollided = true;
		}
	}
	
	void OnTriggerStay(Collider collider)
	{
		if (collider.gameObject.layer == Layers.InvisibleBoost)
		{
			InvisibleBoost boost = collider.GetComponent<InvisibleBoost>();
			
			invisibleBoostPower = boost.boostPower;
			// Refreshed on every stay callback and consumed by the following FixedUpdate.
			invisibleBoostMinSpeedSqr = boost.minSpeed * boost.minSpeed;
		}
	}
}
