/*
 * Each frame sets full throttle. While the car is falling, it casts an unlimited ray along its
 * velocity against object and floor layers and rotates toward the hit surface's orientation plus
 * entryAngle.
 */
using UnityEngine;

public class SimpleDriveAI : MonoBehaviour
{
    private CarInput input;
    private int layerMask;

    public float toleranceDegrees = 10.0f;
    public float entryAngle = 10.0f;

    void Start()
    {
        input = GetComponent<CarInput>();
        layerMask = (1 << Layers.Objects) | (1 << Layers.Floor);
    }

    void Update()
    {
        // Default values
        input.accelerate = 1.0f;
        input.shoot = 0.0f;
        input.rotate = 0.0f;
        
        // Only useful if not landed, so not in the ground
        if (rigidbody.velocity.y < 0)
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, rigidbody.velocity, out hit, Mathf.Infinity, layerMask))
            {
                Vector3 surfaceNormal = hit.normal;

                float desiredOrientation = Mathf.Atan2(-surfaceNormal.x, surfaceNormal.y) * Mathf.Rad2Deg + entryAngle;
                float deltaDegrees = Mathf.DeltaAngle(transform.eulerAngles.z, desiredOrientation);
                if (Mathf.Abs(deltaDegrees) >= toleranceDegrees)
                {
                    input.rotate = Mathf.Sign(deltaDegrees);
                }
                else
                {
                    // Linear ramp inside tolerance: 5° out of 10 gives 0.5, where the square-root
                    // ramp used elsewhere gives about 0.71.
                    input.rotate = deltaDegrees / toleranceDegrees;
                }
            }
        }
    }
}
