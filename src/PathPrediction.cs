/*
 * Forecasts a car's flight under gravity and linear drag and shares the forecast with AI scripts.
 * Start precomputes closed-form coefficients, then Recalculate runs immediately and every 0.5 s:
 * CalculateSamples fills a coarse array of future points, and CalculateLanding raycasts between
 * them, refines the first impact with fine steps, and rewrites later points to slide along the
 * surface. Between recalculations, callers read the landing fields and call IntersectBulletLine,
 * which uses the sample array, or InterceptAtAnyAngle and PredictOneFrame, which re-simulate from
 * the live rigidbody. Every fine step applies velocity = (velocity + gravity × stepSize) ×
 * dragFactor, then position += velocity × stepSize.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathPrediction : MonoBehaviour
{
    private Rigidbody carRigidbody;

    private int layerMask;

    /// <summary>
    /// One fine simulation step; each coarse sample spans stepCountPerSample of them, 5 / 60 ≈
    /// 0.083 s with the defaults.
    /// </summary>
    public float stepSize = 1.0f / 60.0f;
    public int stepCountPerSample = 5;
    public int samplesPerRaycast = 6;
    /// <summary>
    /// CalculateLanding indexes up to raycastCount × samplesPerRaycast, so raycastCount must not
    /// exceed stepCountPerSample; the defaults cover 4 × 6 samples, or 2 s.
    /// </summary>
    public int raycastCount = 4;

    /// <summary>
    /// Fine-step horizon of InterceptAtAnyAngle: 120 × 1/60 = 2 s.
    /// </summary>
    public int iterationsToPredict = 120;

    private float sampleTime;
    private PredictionPoint[] points;

    /// <summary>
    /// Set to +infinity when no impact is found; landingAngle and landingSpeed then keep their
    /// previous values.
    /// </summary>
    public float landingPredictedTime;
    public float landingAngle = 0.0f;
    public Vector2 landingSpeed = Vector2.zero;

    public float predictionTime = 0.0f;

    private Vector2 gravity;
    private float drag;
    private float dragFactor;

    /// <summary>
    /// Closed-form coefficients for one coarse sample, filled by CalculateCoefficients.
    /// </summary>
    private float velvel;
    private Vector2 velconst;
    private float posvel;
    private Vector2 posconst;



    void Start()
    {
        carRigidbody = rigidbody;
        layerMask = (1 << Layers.Objects) | (1 << Layers.Floor);

        sampleTime = stepCountPerSample * stepSize;

        // With the defaults this is 5 × 6 + 1 = 31 points, or 30 samples spanning 2.5 s.
        points = new PredictionPoint[stepCountPerSample * samplesPerRaycast + 1]; // Points in the samples, plus final point

        // Drag is read only here, so the coefficients reflect the rigidbody's drag at Start.
        CalculateCoefficients();

        // Recalculate is invoked by name, immediately and then every 0.5 s.
        InvokeRepeating("Recalculate", 0.0f, 0.5f);
    }


    void CalculateCoefficients()
    {
        gravity = Physics.gravity;
        drag = carRigidbody.drag;

        // Clamped so large drag cannot reverse velocity; drag 1 at 1/60 s gives 0.9833.
        dragFactor = Mathf.Clamp01(1.0f - drag * stepSize);

        float cumulitiveDragFactor = 1;
        float cumulitiveDragSum = 0.0f;
        float cumulitiveDragSumSum = 0.0f;
        // Unrolls stepCountPerSample fine steps: after n steps v = dⁿ·v0 + stepSize·S·g and the
        // position gains stepSize·S·v0 + stepSize²·ΣS·g, where S = d + … + dⁿ. With no drag and n
        // = 5 this gives velvel 1, posvel 5/60 and posconst 15/3600 × g, about −0.041 in y.
        for (int i = 0; i < stepCountPerSample; i++)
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

    void Recalculate() // actually executes the thing
    {
        CalculateSamples();
        CalculateLanding();
    }

    void CalculateSamples()
    {
        predictionTime = Time.time;

        // Starts from the centre of mass; the Vector2 conversion drops z.
        Vector2 position = carRigidbody.worldCenterOfMass;
        Vector2 velocity = carRigidbody.velocity;

        Vector2 nextPosition;
        Vector2 nextVelocity;

        PredictionPoint point;
        point.position = position;
        point.velocity = velocity;
        point.time = predictionTime;
        points[0] = point;

        for (int i = 1; i < points.Length; i++)
        {
            // Each coarse sample equals stepCountPerSample fine steps, reached in one closed-form
            // update.
            nextPosition = position + velocity * posvel + posconst;
            nextVelocity = velocity * velvel + velconst;

            point.time += sampleTime;
            point.position = nextPosition;
            point.velocity = nextVelocity;
            points[i] = point;
            
            position = nextPosition;
            velocity = nextVelocity;
        }
    }

    void CalculateLanding()
    {
        landingPredictedTime = float.PositiveInfinity;

        RaycastHit hit;
        // Each ray spans samplesPerRaycast samples; the first ray that hits decides the landing,
        // and the loop then stops.
        for (int i = 0; i < raycastCount; i++)
        {
            Vector2 start = points[i * samplesPerRaycast].position;
            Vector2 end = points[(i + 1) * samplesPerRaycast].position;

            Vector2 ray = (end - start);

            float rayLength = ray.magnitude;

            if (Physics.Raycast((Vector3)start, (Vector3)ray, out hit, rayLength, layerMask))
            {
                Vector2 predictedHitPosition = hit.point;

                int hitSampleIndex = i * samplesPerRaycast;
                float sqrDistance = (start - predictedHitPosition).sqrMagnitude;

                // Finds the sample nearest the hit point, scanning from the ray's start sample up
                // to but not including its end sample.
                for (int j = (i * samplesPerRaycast) + 1; j < (i + 1) * samplesPerRaycast; j++)
                {
                    float newSqrDistance = (points[j].position - predictedHitPosition).sqrMagnitude;
                    if (sqrDistance > newSqrDistance)
                    {
                        sqrDistance = newSqrDistance;
                        hitSampleIndex = j;
                    }
                }

                // Backing up one sample and re-simulating 2 × stepCountPerSample fine steps covers
                // both sides of the nearest sample at fine-step resolution.
                int samplepointIndex = Mathf.Max(0, hitSampleIndex - 1);

                Vector2 position = points[samplepointIndex].position;
                Vector2 velocity = points[samplepointIndex].velocity;
                float time = points[samplepointIndex].time;

                float landingTime = time;
                Vector2 closestPosition = position;
                Vector2 closestVelocity = velocity;

                sqrDistance = (position - predictedHitPosition).sqrMagnitude;
                
                for (int j = 0; j < 2 * stepCountPerSample; j++)
                {
                    time += stepSize;
                    velocity = (velocity + gravity * stepSize) * dragFactor;
                    position = position + velocity * stepSize;

                    float newSqrDistance = (position - predictedHitPosition).sqrMagnitude;

                    if (sqrDistance > newSqrDistance)
                    {
                        sqrDistance = newSqrDistance;
                        landingTime = time;

                        closestVelocity = velocity;
                        closestPosition = position;
                    }
                }

                landingPredictedTime = landingTime;
                // The hit sample is rewritten in place with the refined time, position and surface
                // velocity.
                points[hitSampleIndex].time = landingPredictedTime; // Apply directly on array to avoid having to compare return values

                Vector2 surfaceNormal = hit.normal.normalized;
                // Orientation that aligns the car's up axis with the normal: (0, 1) gives 0° and
                // (−0.71, 0.71) gives 45°.
                landingAngle = Mathf.Atan2(-surfaceNormal.x, surfaceNormal.y) * Mathf.Rad2Deg;

                points[hitSampleIndex].position = closestPosition;

                // Removes the velocity component along the normal so the car slides along the
                // surface; for example, (3, −4) against normal (0, 1) becomes (3, 0).
                Vector2 newVelocity = closestVelocity - (surfaceNormal * Vector2.Dot(closestVelocity, surfaceNormal));
                
                landingSpeed = newVelocity;
                points[hitSampleIndex].velocity = newVelocity;

                // Later samples become straight motion at that sliding velocity, the next one
                // measured from the refined landing time and the rest one sampleTime apart;
                // gravity and drag are no longer applied to them.
                if (hitSampleIndex + 1 < points.Length)
                {
                    points[hitSampleIndex + 1].position = closestPosition + (points[hitSampleIndex + 1].time - landingPredictedTime) * newVelocity;
                    points[hitSampleIndex + 1].velocity = newVelocity;

                    Vector2 velocityTime = (newVelocity * sampleTime);

                    for (int j = hitSampleIndex + 2; j < points.Length; j++)
                    {
                        points[j].position = points[j - 1].position + velocityTime;
                        points[j].velocity = newVelocity;
                    }
                }
                break; // Jump out of loop
            }
        }
    }

    /// <summary>
    /// Walks the sample polyline and reports the first segment that crosses the bullet's line ahead
    /// of start. The outputs are the interpolated target time at the crossing, the bullet's arrival
    /// time at bulletSpeed, the crossing point and the sign of the side the target moves to.
    /// Returns false with zeroed outputs when no crossing lies ahead.
    /// </summary>
    public bool IntersectBulletLine(Vector2 start, Vector2 normalizedDirection, float bulletSpeed, float currentTime, out float intersectionTime, out float bulletTime, out Vector2 intersection, out float orientation)
    {
        intersectionTime = 0.0f;
        intersection = Vector2.zero;
        bulletTime = 0.0f;
        orientation = 0.0f;

        Vector2 toTarget = (points[0].position - start);
        // 2D cross product: its sign tells which side of the bullet line a point lies on, and its
        // size is proportional to the point's distance from that line.
        float firstSide = normalizedDirection.x * toTarget.y - normalizedDirection.y * toTarget.x;
        for (int i = 1; i < points.Length; i++)
        {
            toTarget = points[i].position - start;
            float secondSide = normalizedDirection.x * toTarget.y - normalizedDirection.y * toTarget.x;

            if (Mathf.Approximately(secondSide, 0.0f))
            {
                float currentBulletLength = Vector2.Dot(normalizedDirection, toTarget);
                if (currentBulletLength > 0.0f)
                {
                    intersectionTime = points[i].time;
                    bulletTime = currentTime + currentBulletLength / bulletSpeed;
                    intersection = points[i].position;
                    orientation = Mathf.Sign(-firstSide);
                    return true;
                }
            }
            else if (secondSide * firstSide < 0.0f)
            {
                float secondBulletLength = Vector2.Dot(normalizedDirection, toTarget);
                float firstBulletLength = Vector2.Dot(normalizedDirection, points[i - 1].position - start);
                float firstSideAbs = Mathf.Abs(firstSide);
                float secondSideAbs = Mathf.Abs(secondSide);
                // Side values −1 and 3 put the crossing a quarter of the way from the previous
                // point, so bullet length and time are weighted 3:1 toward that point.
                float currentBulletLength = (secondBulletLength * firstSideAbs + firstBulletLength * secondSideAbs) / (firstSideAbs + secondSideAbs);

                if (currentBulletLength > 0.0f)
                {
                    intersectionTime = (points[i].time * firstSideAbs + points[i - 1].time * secondSideAbs) / (firstSideAbs + secondSideAbs);
                    bulletTime = currentTime + currentBulletLength / bulletSpeed;
                    intersection = start + normalizedDirection * currentBulletLength;
                    orientation = Mathf.Sign(secondSide);
                    return true;
                }
            }

            firstSide = secondSide;
        }   
        return false;
    }

    /// <summary>
    /// Re-simulates this car with fine steps from its live state and collects the predicted states
    /// that a bullet fired from start at startTime could meet within targetRadius. Steps before
    /// startTime are only fast-forwarded, not tested.
    /// </summary>
    public PredictionPoint[] InterceptAtAnyAngle(Vector2 start, float bulletSpeed, float startTime, float targetRadius)
    {
        List<PredictionPoint> intersectionPoints = new List<PredictionPoint>();

        float bulletTravelTime = targetRadius / bulletSpeed;

        // Zero when startTime is now; a past startTime gives a negative count and skips the
        // fast-forward.
        int preCalculateCount = Mathf.RoundToInt((startTime - Time.time) / stepSize);

        PredictionPoint calculation;
        float elapsedTime = 0.0f;
        calculation.time = Time.time;
        calculation.position = rigidbody.worldCenterOfMass;
        calculation.velocity = rigidbody.velocity;

        int i = 0;
        for (; i < preCalculateCount; i++)
        {
            calculation.time += stepSize;
            calculation.velocity = (calculation.velocity + gravity * stepSize) * dragFactor;
            calculation.position += calculation.velocity * stepSize;
        }

        i = 0;
        for (; i < iterationsToPredict; i++)
        {
            // Free flight ends at the last predicted landing time; the remaining steps continue in
            // a straight line at landingSpeed.
            if (calculation.time >= landingPredictedTime)
            {
                break;
            }

            elapsedTime += stepSize;
            calculation.time += stepSize;
            calculation.velocity = (calculation.velocity + gravity * stepSize) * dragFactor;
            calculation.position += calculation.velocity * stepSize;

            float sqrBulletTime = (calculation.position - start).sqrMagnitude / (bulletSpeed * bulletSpeed);

            // Keeps a step when the bullet's flight time to the point, sqrt(sqrBulletTime), lies
            // within bulletTravelTime of elapsedTime; with speed 150 and radius 4, a point at 0.5
            // s must be about 71 to 79 units from start.
            if (((elapsedTime - bulletTravelTime) * (elapsedTime - bulletTravelTime) < sqrBulletTime) && // real distance is higher than the projection 
                 ((elapsedTime + bulletTravelTime) * (elapsedTime + bulletTravelTime) > sqrBulletTime))
            {
                intersectionPoints.Add(calculation);
            }
        }

        if (i < iterationsToPredict)
        {
            Vector2 velocityTime = landingSpeed * stepSize;
            for (; i < iterationsToPredict; i++)
            {
                elapsedTime += stepSize;
                calculation.time += stepSize;

                calculation.velocity = landingSpeed;
                calculation.position += velocityTime;

                float sqrBulletTime = (calculation.position - start).sqrMagnitude / (bulletSpeed * bulletSpeed);

                if (((elapsedTime - bulletTravelTime) * (elapsedTime - bulletTravelTime) < sqrBulletTime) && // real distance is higher than the projection 
                    ((elapsedTime + bulletTravelTime) * (elapsedTime + bulletTravelTime) > sqrBulletTime))
                {
                    intersectionPoints.Add(calculation);
                }
            }
        }

        return intersectionPoints.ToArray();
    }

    /// <summary>
    /// Advances the position one fine step with gravity and drag, and the z angle one step at the
    /// current angular velocity reduced by angularDrag × stepSize, in degrees.
    /// </summary>
    public void PredictOneFrame(out Vector2 position, out float angle)
    {
        position = carRigidbody.worldCenterOfMass;

        // Predict velocity
        Vector2 velocity = carRigidbody.velocity;
        velocity = (velocity + gravity * stepSize) * dragFactor;
        // Predict position
        position = position + velocity * stepSize;

        // Predict angle
        angle = carRigidbody.rotation.eulerAngles.z;
        float angularVelocity = carRigidbody.angularVelocity.z * (1.0f - carRigidbody.angularDrag * stepSize) * Mathf.Rad2Deg;
        angle = angle + angularVelocity * stepSize;
    }
}
