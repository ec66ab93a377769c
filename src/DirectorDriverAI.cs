/*
 * Drives an AI car each physics step in two phases: DecideState picks a target car and one of four
 * behaviour states from distance, remaining life, ammo and a random aggression roll. ExecuteAI
 * then turns that state, the current path point and the PathPrediction landing forecast into
 * accelerate, shoot and rotate values on CarInput. The profile's abilities, multiplied by
 * abilityFactor and clamped to 0..1, set how far the landing angle is randomised, how wide the
 * firing cone is and how often path points are taken. Path points arrive through trigger callbacks
 * and stay current until any path-point trigger is left.
 */
using UnityEngine;

public class DirectorDriverAI : MonoBehaviour
{
    private CarInput input;
    private CarControlNoTorque carControl;
    private PathPrediction pathPrediction;
    private CarUseOne weaponGroup;
    private Destructible life;
    private Rigidbody carRigidbody;

    private int obstaclesLayerMask;

    public DriverProfile driverProfile = new DriverProfile();

    public float toleranceDegrees = 10.0f;
    public float shootDistanceCheck = 100.0f;
    public float carDetectionRadius = 50.0f;
    public float pathPointsUseRadius = 100.0f;

    public float turningTime = 2.0f;

    /// <summary>
    /// Offset in degrees added to the predicted landing angle; it is rerolled in FixedUpdate while
    /// the car touches something, so in the air it holds the last roll made during contact.
    /// </summary>
    public float entryAngle = 0.0f;

    public PathPoint currentPathPoint = null;
    public PathPrediction targetEnemy = null;

    /// <summary>
    /// State and aggression persist across steps; aggression is only rerolled on a target change or
    /// a new contact.
    /// </summary>
    private AIState state;
    private bool agressiveTowardsTarget;

    /// <summary>
    /// Contact flag from the previous step, used to detect the step on which contact begins; it is
    /// only updated while a target exists.
    /// </summary>
    private bool lastIsGroundedOrHasCollided;

    private float currentDrivingAbility;
    private float currentAimAbility;
    private float currentPathingAbility;

    void Start()
    {
        input = GetComponent<CarInput>();
        carControl = GetComponent<CarControlNoTorque>();
        pathPrediction = GetComponent<PathPrediction>();
        weaponGroup = transform.FindChild("Weapon").GetComponent<CarUseOne>();
        carRigidbody = rigidbody;
        life = GetComponent<Destructible>();

        // Used by the shoot-point raycast in ExecuteAI.
        obstaclesLayerMask = (1 << Layers.Objects) | (1 << Layers.Floor) | (1 << Layers.Barrel);
    }

    void FixedUpdate()
    {
        // Each ability is the profile value times abilityFactor, clamped to 0..1; for example 1.5
        // × 0.8 = 1.2 becomes 1.
        currentDrivingAbility = Mathf.Clamp01(driverProfile.abilityFactor * driverProfile.drivingAbility);
        currentAimAbility = Mathf.Clamp01(driverProfile.abilityFactor * driverProfile.aimAbility);
        currentPathingAbility = Mathf.Clamp01(driverProfile.abilityFactor * driverProfile.pathingAbility);

        if (carControl.hasCollided || carControl.isGrounded)
        {
            // The spread is ±90 × (1 − driving ability) degrees, so ability 0.75 gives up to
            // ±22.5° and ability 1 always gives 0.
            entryAngle = 90.0f * Random.Range(-1.0f, 1.0f) * (1.0f - currentDrivingAbility);
        }

        // DecideState must run first because ExecuteAI reads the state and target it sets.
        DecideState();
        ExecuteAI();
    }

    void DecideState()
    {
        // Kept to detect a change of target further down.
        PathPrediction previousTargetEnemy = targetEnemy;

        if (targetEnemy != null)
        {
            // Compared squared: the default radius 50 means a squared distance above 2500 drops
            // the target.
            if ((targetEnemy.transform.position - transform.position).sqrMagnitude > carDetectionRadius * carDetectionRadius)
            {
                targetEnemy = null;
            }
        }

        if (targetEnemy == null)
        {
            float sqrDistance;
            // A dropped or missing target is replaced by the nearest other car, but only if it
            // lies within the detection radius.
            GameObject result = SinglePlayerRaceControl.instance.GetNearestCar(transform.position, gameObject, out sqrDistance);
            if (result != null & sqrDistance < carDetectionRadius * carDetectionRadius)
            {
                targetEnemy = result.GetComponent<PathPrediction>();
            }
        }

        if (targetEnemy != null)
        {
            bool isGrounded = carControl.hasCollided || carControl.isGrounded;
            // Aggression is rerolled only when the target changes or on the first step of a new
            // contact, so the choice holds through a jump.
            if (previousTargetEnemy != targetEnemy || (isGrounded && !lastIsGroundedOrHasCollided))
            {
                // Aggression is possible only while the selected weapon holds more ammo than
                // saveAmmoTarget; the roll succeeds with probability driverProfile.aggressive, so
                // 0.3 gives a 30% chance.
                if (weaponGroup.GetSelected().GetComponent<WeaponFire>().GetCurrentAmmo() > driverProfile.saveAmmoTarget)
                {
                    agressiveTowardsTarget = (driverProfile.aggressive > Random.value);
                }
                else
                {
                    agressiveTowardsTarget = false;
                }
            }
            lastIsGroundedOrHasCollided = isGrounded;

            // With relative life below cautious, aggression means tailing and otherwise fleeing;
            // at healthier life it means aggressive driving or plain fast driving.
            if (life.GetRelativeLife() < driverProfile.cautious)
            {
                if (agressiveTowardsTarget)
                {
                    if (state != AIState.AggressiveTail)
                    {
                        print(gameObject.name + ": AgressiveTail");
                    }
                    state = AIState.AggressiveTail;
                }
                else
                {
                    if (state != AIState.Flee)
                    {
                        print(gameObject.name + ": Flee");
                    }
                    state = AIState.Flee;
                }
            }
            else
            {
                if (agressiveTowardsTarget)
                {
                    if (state != AIState.AggressiveDrive)
                    {
                        print(gameObject.name + ": Agressive");
                    }
                    state = AIState.AggressiveDrive;
                }
                else
                {
                    if (state != AIState.FastDrive)
                    {
                        print(gameObject.name + ": FastDriving");
                    }
                    state = AIState.FastDrive;
                }
            }
        }
        else
        {
            // Without a target the car fast-drives and aggression is cleared, so the next target
            // gets a fresh roll.
            if (state != AIState.FastDrive)
            {
                print(gameObject.name + ": FastDriving");
            }
            state = AIState.FastDrive;
            agressiveTowardsTarget = false;
        }
    }

    void ExecuteAI()
    {
        // Default values
        input.accelerate = 1.0f;
        // rotate gets no default here, so a step that assigns none keeps the previous rotate
        // value.
        input.shoot = 0.0f;

        if (targetEnemy != null)
        {
            if (state == AIState.Flee)
            {
                // While fleeing, throttle is kept only when the enemy is at least 5 units further
                // along +x; otherwise the car stops accelerating.
                if (targetEnemy.transform.position.x < transform.position.x + 5)
                {
                    input.accelerate = 0.0f;
                }
            }
        }

        if (currentPathPoint != null && currentPathPoint.action == PathPointAction.Brake)
        {
            // Throttle is cut above goodSpeed + speedGap, compared squared; goodSpeed 20 and
            // speedGap 5 cut it above 25 units per second.
            float goodSpeed = currentPathPoint.goodSpeed + currentPathPoint.speedGap;
            if (carRigidbody.velocity.sqrMagnitude > goodSpeed * goodSpeed)
            {
                input.accelerate = 0.0f;
            }
        }

        Vector3 weaponPosition = weaponGroup.GetSelected().GetComponent<FireSpread>().weaponTip.position;
        // Flattened to z = 0 so it lines up with the 2D prediction points and the shoot raycast.
        weaponPosition.z = 0;

        if (targetEnemy != null && weaponGroup.GetSelected().GetComponent<WeaponFire>().GetCurrentAmmo() > driverProfile.saveAmmoTarget)
        {
            // Interception assumes a bullet speed of 150 and a hit radius of 2 × (1 + aim
            // ability), so 2 to 4 units; better aim accepts more intercept points.
            PredictionPoint[] interceptResult = targetEnemy.InterceptAtAnyAngle(weaponPosition, 150.0f, Time.time, 2.0f * (1.0f + currentAimAbility));
            if (interceptResult.Length != 0)
            {
                for (int i = 0; i < interceptResult.Length; i++)
                {
                    Vector2 toTarget = (interceptResult[i].position - (Vector2)weaponPosition);
                    // Fires when the car's z rotation points within asin(radius / distance) of an
                    // intercept point, the half-angle the hit radius spans at that distance;
                    // radius 3 at distance 30 gives about 5.7°. One qualifying point is enough.
                    if (Mathf.Abs(Mathf.DeltaAngle(rigidbody.rotation.eulerAngles.z, Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg)) < Mathf.Asin(2.0f * (1.0f + currentAimAbility) / toTarget.magnitude) * Mathf.Rad2Deg)
                    {
                        input.shoot = 1.0f;
                    }
                }
            }
        }

        RaycastHit hit;
        // On a Shoot path point, fire only when a ray from the weapon tip along the car's facing
        // hits the path point's target within 100 units, matched by the hit rigidbody's transform
        // or else the collider's.
        if (currentPathPoint != null && currentPathPoint.action == PathPointAction.Shoot &&
            Physics.Raycast(weaponPosition, transform.right, out hit, 100.0f, obstaclesLayerMask))
        {
            Transform shootTarget = null;
            if (hit.rigidbody != null)
            { shootTarget = hit.rigidbody.transform; }
            else if (hit.collider != null)
            { shootTarget = hit.collider.transform; }

            if (shootTarget != null && currentPathPoint.target == shootTarget)
            {
                input.shoot = 1.0f;
            }
        }

        // Landing control starts once the predicted landing is closer than cautious × turningTime
        // seconds, e.g. 0.5 × 2 = 1 s; with no landing predicted the time is infinite and this
        // never triggers.
        if (pathPrediction.landingPredictedTime - Time.time < driverProfile.cautious * turningTime)
        {
            if (currentPathPoint == null || !currentPathPoint.overrideLanding)
            {
                // Full-rate rotation outside toleranceDegrees, then a square-root ramp inside it:
                // with tolerance 10, a 2.5° error gives sqrt(0.25) = 0.5.
                float desiredOrientation = pathPrediction.landingAngle + entryAngle;
                float deltaDegrees = Mathf.DeltaAngle(transform.eulerAngles.z, desiredOrientation);
                if (Mathf.Abs(deltaDegrees) >= toleranceDegrees)
                {
                    input.rotate = Mathf.Sign(deltaDegrees);
                }
                else
                {
                    input.rotate = Mathf.Sign(deltaDegrees) * Mathf.Sqrt(Mathf.Abs(deltaDegrees) / toleranceDegrees);
                }
                // Returning here keeps the steering below from overriding the landing orientation.
                return;
            }
        }

        // Without contact the default is to spin at rotate 1; a path-point target or an aggressive
        // chase replaces it with a full-rate turn toward the aim direction, measured from the
        // angle predicted one prediction step ahead.
        if (!carControl.hasCollided)
        {
            input.rotate = 1.0f;
            if (currentPathPoint != null && currentPathPoint.target)
            {
                Vector2 position;
                float angle;
                pathPrediction.PredictOneFrame(out position, out angle);
                Vector2 toTarget = (Vector2)currentPathPoint.target.position - position;
                input.rotate = Mathf.Sign(Mathf.DeltaAngle(angle, Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg));  // crudely aim toards the target. Works kinda
            }
            else if (targetEnemy != null)
            {
                if (state == AIState.AggressiveDrive || state == AIState.AggressiveTail)
                {
                    Vector2 position;
                    float angle;
                    pathPrediction.PredictOneFrame(out position, out angle);

                    // Among the intercept points, the one needing the smallest turn is chosen;
                    // with none, the car turns toward the enemy's current position.
                    PredictionPoint[] interceptResult = targetEnemy.InterceptAtAnyAngle(position, 150.0f, Time.time, 2.0f);
                    if (interceptResult.Length > 0)
                    {
                        float deltaAngle = float.PositiveInfinity;
                        for (int i = 0; i < interceptResult.Length; i++)
                        {
                            Vector2 toTarget = (interceptResult[i].position - position);
                            float deltaDegrees = Mathf.DeltaAngle(angle, Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg);
                            if (Mathf.Abs(deltaDegrees) < Mathf.Abs(deltaAngle))
                            {
                                deltaAngle = deltaDegrees;
                            }
                        }
                        input.rotate = Mathf.Sign(deltaAngle);  // crudely aim toards the target. Works kinda
                    }
                    else
                    {
                        Vector2 toTarget = targetEnemy.transform.position - (Vector3)position;
                        input.rotate = Mathf.Sign(Mathf.DeltaAngle(angle, Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg));
                    }   
                }
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == Layers.PathPoints)
        {
            // A path point is taken with probability equal to pathing ability, so ability 0.6
            // takes about 60% of the points entered.
            if (Random.value <= currentPathingAbility)
            {
                print(gameObject.name + ": got pathpoint");
                currentPathPoint = collider.GetComponent<PathPoint>();
            }
        }
    }
    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == Layers.PathPoints)
        {
            // Leaving any path-point trigger clears the current point, even one that was not
            // taken.
            currentPathPoint = null;
        }
    }
}
