/*
 * Steers a car toward a landing orientation by stepping its flight forward in coarse jumps of
 * stepCountPerRaycast fine steps and raycasting between them. The car's CarInput is supplied
 * through SetInput, which has to run before Start because CalculateCoefficients reads its
 * rigidbody. Each frame it sets full throttle, aligns the car with the surface when the first jump
 * hits, sets rotate to −1 when a later jump hits, and optionally fires at anything on the car or
 * object layers straight ahead.
 */
using UnityEngine;

public class PredictionAI : MonoBehaviour
{
    private CarInput input;

    private int layerMask;
    private int destructibleLayerMask;

    /// <summary>
    /// With the defaults one jump covers 60 × 1/60 = 1 s, so four raycasts look 4 s ahead.
    /// </summary>
    public int stepCountPerRaycast = 60;
    public float stepSize = 1.0f / 60.0f;
    public int raycastCount = 4;

    public float toleranceDegrees = 10.0f;
    public float entryAngle;
    public float shootDistanceCheck = 100.0f;

    public bool shootEnabled = false;

    // velocity = velocity * velvel + velconst;
    private float velvel;
    private Vector3 velconst;

    // position = position + velocity * posvel + posconst;
    private float posvel;
    private Vector3 posconst;

    void Start()
    {
        layerMask = (1 << Layers.Objects) | (1 << Layers.Floor);
        destructibleLayerMask = (1 << Layers.Car) | (1 << Layers.Objects);
        CalculateCoefficients();
    }

    void SetInput(CarInput carInput)
    {
        input = carInput;
    }

    void CalculateCoefficients()
    {
        Rigidbody carRigidbody = input.rigidbody;
        float drag = carRigidbody.drag;
        Vector3 gravity = Physics.gravity;

        // Same unrolled recurrence as PathPrediction: dragFactor is 1 − drag × stepSize clamped to
        // 0..1, applied after gravity on each fine step.
        float dragFactor = Mathf.Clamp01(1.0f - drag * stepSize);

        float cumulitiveDragFactor = 1;
        float cumulitiveDragSum = 0.0f;
        float cumulitiveDragSumSum = 0.0f;
        for (int i = 0; i < stepCountPerRaycast; i++)
        {
            cumulitiveDragFactor *= dragFactor;
            cumulitiveDragSum += cumulitiveDragFactor;
            cumulitiveDragSumSum += cumulitiveDragSum;
        }

        velvel = cumulitiveDragFactor;
        velconst = stepSize * cumulitiveDragSum * gravity;

        posvel = stepSize * cumulitiveDragSum;
        posconst = stepSize * stepSize * cumulitiveDragSumSum * gravity;
    }

    void Update()
    {
        ExecuteAI();
    }

    void ExecuteAI()
    {
        // Default values
        input.accelerate = 1.0f;
        // rotate has no default, so a frame in which no ray hits keeps the previous rotate value.
        input.shoot = 0.0f;
        
        Rigidbody carRigidbody = input.rigidbody;
        Vector3 position = carRigidbody.worldCenterOfMass;
        Vector3 velocity = carRigidbody.velocity;
        for (int i = 0; i < raycastCount; i++)
        {
            // Find the sample point in time to then ray cast towards, so that we can locate a landing point
            Vector3 nextPosition = position + velocity * posvel + posconst;
            Vector3 nextVelocity = velocity * velvel + velconst;
            // The ray runs from one sample to the next with its length as the cast distance, so
            // only surfaces on that segment count.
            Vector3 ray = nextPosition - position;
            RaycastHit hit;
            if (Physics.Raycast(position, ray, out hit, ray.magnitude, layerMask))
            {
                if (i == 0)  // Predict based on normal of surface we will go into only when we are not in the ground yet. This avoids wild turns when in ground
                {
                    Vector3 surfaceNormal = hit.normal;

                    // Get angle of the normal
                    // Account for tolerance
                    // Rotate towards tolerance

                    float desiredOrientation = Mathf.Atan2(-surfaceNormal.x, surfaceNormal.y) * Mathf.Rad2Deg + entryAngle;
                    float deltaDegrees = Mathf.DeltaAngle(transform.eulerAngles.z, desiredOrientation);
                    if (Mathf.Abs(deltaDegrees) >= toleranceDegrees)
                    {
                        input.rotate = Mathf.Sign(deltaDegrees);
                    }
                    else
                    {
                        // Inside tolerance the rate ramps with the square root of the error: 2.5°
                        // out of 10 gives 0.5.
                        input.rotate = Mathf.Sign(deltaDegrees) * Mathf.Sqrt(Mathf.Abs(deltaDegrees) / toleranceDegrees);
                    }
                }
                if (i >= 1)
                {
                    input.rotate = -1.0f;
                }
                // Only the first hit counts.
                break;
            }

            position = nextPosition;
            velocity = nextVelocity;
        }

        if (shootEnabled)
        {
            if (Physics.Raycast(transform.position, transform.right, 100.0f, destructibleLayerMask))
            {
                input.shoot = 1.0f;
            }
        }
    }
}
