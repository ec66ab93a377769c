/*
 * Drives an AI car by writing accelerate, shoot and rotate values into its CarInput on every
 * physics step. SetInput must bind the car's control, path prediction, weapon, health and
 * rigidbody first; until then FixedUpdate does nothing. Each step rescales the profile abilities.
 * DecideState then picks a path point and a target enemy and chooses a state from health and
 * aggression, and ExecuteAI turns that state into input. Ability values are rolled against random
 * numbers, so weaker profiles skip path points, fire less often and land at rougher angles. While
 * simulation is disabled the rigidbody is kinematic and the AI makes no decisions.
 */
using UnityEngine;

public class InputDirectorDriverAI : MonoBehaviour {
	
	private CarInput input;
	private CarControlNoTorque carControl;
	private PathPrediction pathPrediction;
	private CarUseOne weaponGroup;
	private Destructible life;
	private Rigidbody carRigidbody;
	private int obstaclesLayerMask;
	private int pathPointsLayerMask;

	public DriverProfile driverProfile = new DriverProfile();

	public float toleranceDegrees = 10f;
	public float shootDistanceCheck = 100f;
	public float carDetectionRadius = 50f;
	public float pathPointsUseRadius = 100f;
	public float turningTime = 1f;
	
	public float entryAngle;
	public PathPoint currentPathPoint;
	public PathPoint lastCheckedPathPoint;
	public PathPrediction targetEnemy;
	
	private AIState state;
	private bool agressiveTowardsTarget;
	private bool lastIsGroundedOrHasCollided;
	
	private float currentDrivingAbility;
	private float currentAimAbility;
	private float currentPathingAbility;
	
	private bool isSimulating = true;
	
	private float manueverSide = 1f;
	
	public bool denyAgressiveTail;

	private AutoAim extraWeapon;
	private CarInput extraWeaponInput;
	
	public void SetInput(CarInput carInput) {
		input = carInput;
		carControl = input.GetComponent<CarControlNoTorque>();
		pathPrediction = input.GetComponent<PathPrediction>();
		// Requires a child named Weapon that has a CarUseOne. The ExtraWeapon child is optional,
		// and both extra fields stay null without it.
		weaponGroup = input.transform.FindChild("Weapon").GetComponent<CarUseOne>();
		carRigidbody = input.rigidbody;
		life = input.GetComponent<Destructible>();
		Transform extraWeaponTransform = input.transform.FindChild("ExtraWeapon");
		if (extraWeaponTransform != null) {
			extraWeapon = extraWeaponTransform.GetComponent<AutoAim>();
			extraWeaponInput = extraWeaponTransform.GetComponent<CarInput>();
		}
	}

	public Transform GetCarTransform() {
		return carRigidbody.transform;
	}

	public void SetSimulationEnabled(Vector3 velocity, float angle) {
		isSimulating = true;
		carControl.SetSimulationEnabled();
		carRigidbody.isKinematic = false;
		carRigidbody.velocity = velocity;
		carRigidbody.rotation = Quaternion.Euler(0f, 0f, angle);
		carRigidbody.position += transform.up;
	}
	
	public void SetSimulationDisabled() {
		isSimulating = false;
		carControl.SetSimulationDisabled();
		input.Reset();
		carRigidbody.isKinematic = true;
	}
	
	void Start () {
		obstaclesLayerMask = (1 << Layers.Objects) | (1 << Layers.Floor) | (1 << Layers.Barrel);
        pathPointsLayerMask = (1 << Layers.PathPoints);
		
		// Random.Range with ints excludes the upper bound, so this yields 0 or 1, which maps to -1
		// or +1. The result is the fixed airborne spin direction used by ExecuteAI.
		manueverSide = Random.Range(0, 2) * 2 - 1;
	}
	
	void FixedUpdate () {
		if (input == null) return;
		
		// Recomputed every step, even while not simulating, and clamped to 0..1. For example,
		// factor 1.5 times ability 0.8 gives 1.2, which clamps to 1.
		currentDrivingAbility = Mathf.Clamp01(driverProfile.abilityFactor * driverProfile.drivingAbility);
		currentAimAbility = Mathf.Clamp01(driverProfile.abilityFactor * driverProfile.aimAbility);
		currentPathingAbility = Mathf.Clamp01(driverProfile.abilityFactor * driverProfile.pathingAbility);
			
		if (!isSimulating) return;
		
		if (carControl.hasCollided || carControl.isGrounded) {
			// Rerolls the landing offset while the car is touching ground or colliding. The offset
			// is up to ±90° times (1 - driving ability), so ability 1 lands exactly at the
			// predicted angle and ability 0.5 lands within ±45°.
			entryAngle = 90f * Random.Range(-1f, 1f) * (1f - currentDrivingAbility);
		}

		DecideState();
		ExecuteAI();
	}
	
	private void DecideState() {
		// Only the first path point found within a one-unit radius is used.
		Collider[] pathPoints = Physics.OverlapSphere(carRigidbody.position, 1, pathPointsLayerMask);
		if (pathPoints.Length > 0) {
			PathPoint newPathPoint = pathPoints[0].GetComponent<PathPoint>();
			// The pathing roll happens once per newly entered point, not on every step. With
			// ability 0.7, about 70% of points are followed and the rest are ignored until the car
			// leaves and enters again.
			if (lastCheckedPathPoint != newPathPoint) {
				lastCheckedPathPoint = newPathPoint;
				if (currentPathingAbility >= Random.value) {
					currentPathPoint = newPathPoint;
				}
				else {
					currentPathPoint = null;
				}
			}
		}
		else {
			lastCheckedPathPoint = null;
			currentPathPoint = null;
		}
		
		PathPrediction previousTargetEnemy = targetEnemy;
		if (targetEnemy != null) {
			// Drops the target once it is farther than carDetectionRadius. Squared distances are
			// compared, so no square root is needed.
			if ((targetEnemy.transform.position - input.transform.position).sqrMagnitude > (carDetectionRadius*carDetectionRadius)) {
				targetEnemy = null;
			}
		}

		if (targetEnemy == null) {
			GameObject targetObject;
			float distSqr;
			if (driverProfile.targetPlayerOnly) {
				targetObject = SinglePlayerRaceControl.instance.GetPlayerCar();
				distSqr = (input.transform.position - targetObject.transform.position).sqrMagnitude;
			}
			else {
				targetObject = SinglePlayerRaceControl.instance.GetNearestCar(input.transform.position, input.gameObject, out distSqr);
			}
			if (targetObject != null && distSqr < (carDetectionRadius * carDetectionRadius)) {
				targetEnemy = targetObject.GetComponent<PathPrediction>();
			}
		}

		if (targetEnemy != null) {
			bool isGroundedOrHasCollided = carControl.hasCollided || carControl.isGrounded;
			// The aggression roll is redone only when the target changes, or on the first step of
			// touching ground or colliding. It therefore stays fixed for a whole jump.
			if ((previousTargetEnemy != targetEnemy) || (isGroundedOrHasCollided && !lastIsGroundedOrHasCollided)) {
				// Aggression is possible only while the selected weapon holds more ammo than
				// saveAmmoTarget.
				if ((weaponGroup != null) && (weaponGroup.GetSelected().GetComponent<WeaponFire>().GetCurrentAmmo() > driverProfile.saveAmmoTarget)) {
					agressiveTowardsTarget = driverProfile.aggressive > Random.value;
				}
				else {
					agressiveTowardsTarget = false;
				}
			}
			lastIsGroundedOrHasCollided = isGroundedOrHasCollided;
			// Below the cautious health fraction the car either tails or flees; above it, the car
			// drives aggressively or fast. For example, cautious 0.3 with 25% health and no
			// aggression gives Flee.
			if (life.GetRelativeLife() < driverProfile.cautious) {
				if (!denyAgressiveTail && agressiveTowardsTarget) {
					state = AIState.AggressiveTail;
				}
				else {
					state = AIState.Flee;
				}
			}
			else {
				if (agressiveTowardsTarget) {
					state = AIState.AggressiveDrive;
				}
				else {
					state = AIState.FastDrive;
				}
			}
		}
		else {
			state = AIState.FastDrive;
			agressiveTowardsTarget = false;
		}
	}
	
	private void ExecuteAI() {
		// Defaults for every step: full throttle, no shooting and no rotation. The checks below
		// only override these values.
		input.accelerate = 1f;
		input.shoot = 0f;
		input.rotate = 0f;
		
		// Forcefully stop cars to improve players accuracy
		if (targetEnemy != null) {
			if (state == AIState.AggressiveTail) {
			    float tailGap = 5f;
				// Throttle is released while the target is less than 5 units ahead on x, which
				// keeps the car behind it.
				if (targetEnemy.transform.position.x < (input.transform.position.x + tailGap)) {
					input.accelerate = 0f;
				}
			}
		}
		
		if (currentPathPoint != null) {
			if (currentPathPoint.action == PathPointAction.Brake) {
				float speedThreshold = currentPathPoint.goodSpeed + currentPathPoint.speedGap;
				// Brake points cut throttle while speed is above goodSpeed plus speedGap; both
				// sides of the check are squared.
				if (carRigidbody.velocity.sqrMagnitude > (speedThreshold * speedThreshold)) {
					input.accelerate = 0f;
				}
			}
		}
		
		if (weaponGroup != null) {
			Transform pivot = weaponGroup.GetSelected().GetComponent<FireSpread>().weaponTip;
			Vector3 shootingPos = pivot.position;
			shootingPos.z = 0f;
			
			if (targetEnemy != null) {
				if (weaponGroup.GetSelected().GetComponent<WeaponFire>().GetCurrentAmmo() > driverProfile.saveAmmoTarget) {
					// One precision roll per step decides whether an auto-aim weapon fires, so aim
					// ability 0.6 fires on about 60% of eligible steps.
					bool weaponIsPrecise = (Random.value <= currentAimAbility);
					AutoAim autoAim = weaponGroup.GetSelected().GetComponent<AutoAim>();
					if (autoAim != null) {
					    if (autoAim.currentTarget != null) {
							// Auto-Aiming weapon
							if ((autoAim.currentTarget == targetEnemy.transform) || (driverProfile.targetPlayerOnly == false)) {
								input.shoot = weaponIsPrecise ? 1f : 0f;
							}
					    }
					}
					else {
						Vector2 directionToTarget = targetEnemy.transform.position - shootingPos;
						// A manual weapon fires when the car's facing lies within a cone of
						// half-angle asin(2 × (1 + aim) / distance) around the target. For
						// example, distance 20 with aim 1 gives asin(0.2) ≈ 11.5°, and closer
						// targets give wider cones.
						if (Mathf.Abs(Mathf.DeltaAngle(carControl.transform.eulerAngles.z, Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg)) < (Mathf.Asin(2f * (1f+currentAimAbility) / directionToTarget.magnitude) * Mathf.Rad2Deg)) {
							input.shoot = 1f;
						}
					}
				}
			}
			
			// The extra weapon is reset and rolled separately each step, and only while a main
			// weapon group exists.
			if (extraWeapon != null) {
				extraWeaponInput.shoot = 0f;
				if (targetEnemy != null) {
					bool weaponIsPrecise = (Random.value <= currentAimAbility);
					if (extraWeapon.currentTarget != null) {
						if ((extraWeapon.currentTarget == targetEnemy.transform) || (driverProfile.targetPlayerOnly == false)) {
							extraWeaponInput.shoot = weaponIsPrecise ? 1f : 0f;
						}
					}
				}
			}
			
			if (currentPathPoint != null) {
				if (currentPathPoint.action == PathPointAction.Shoot) {
					RaycastHit hit;
					// At Shoot points the car fires only when a 100-unit ray along its right axis
					// hits that point's own target on the obstacle layers.
					if (Physics.Raycast(shootingPos, input.transform.right, out hit, 100f, obstaclesLayerMask)) {
						Transform obstacle = null;
						if (hit.rigidbody != null) {
							obstacle = hit.rigidbody.transform;
						}
						else if (hit.collider != null) {
							obstacle = hit.collider.transform;
						}
						if (obstacle != null) {
							if (currentPathPoint.target == obstacle) {
								input.shoot = 1f;
							}
						}
						
					}
				}
			}
		}
		else {
			input.shoot = 0f;
		}
		
		// Suppose to avoid car flipping when colliding and strafing to the sides
		if (pathPrediction.landingPredictedTime - Time.time < (0.5f + driverProfile.cautious) * turningTime && (!currentPathPoint || !currentPathPoint.overrideLanding)) {
			float targetFacing = pathPrediction.landingAngle + entryAngle;
			float deltaAngle = Mathf.DeltaAngle(carRigidbody.rotation.eulerAngles.z, targetFacing);
			// Rotation is full outside toleranceDegrees and proportional inside it. With a
			// tolerance of 10, a 4° error gives rotate 0.4, which eases the car into the angle.
			if (Mathf.Abs(deltaAngle) >= toleranceDegrees) {
				input.rotate = Mathf.Sign(deltaAngle);
			}
			else {
				input.rotate = Mathf.Sign(deltaAngle) * (Mathf.Abs(deltaAngle) / toleranceDegrees);
			}
		}
		else {
			// if not grounded
			if (!carControl.hasCollided && !driverProfile.safeDrive) {
				input.rotate = manueverSide;
				if (currentPathPoint != null && currentPathPoint.target) {
					Vector2 myPos;
					float angle;
					// Steers from the pose predicted one frame ahead, not from the current pose.
					pathPrediction.PredictOneFrame(out myPos, out angle);
					Vector2 directionToTarget = (Vector2)currentPathPoint.target.position - myPos;
					input.rotate = Mathf.Sign(Mathf.DeltaAngle(angle, Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg));
				}
				else {
					if (targetEnemy != null) {
						if ((state == AIState.AggressiveDrive) || (state == AIState.AggressiveTail)) {
							Vector2 myPos;
							float angle;
							pathPrediction.PredictOneFrame(out myPos, out angle);
		
							Vector2 directionToTarget = targetEnemy.transform.position - (Vector3)myPos;
							float deltaAngle = Mathf.DeltaAngle(angle, Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg);
		
							input.rotate = Mathf.Sign(deltaAngle);
						}
					}
				}
			}
		}
	}
}
