/*
 * Each frame sets full throttle. While the car is falling, it casts a ray along its velocity up to
 * 1000 units against object and floor layers, rotates toward the hit surface's orientation plus
 * entryAngle, and shows a marker at the predicted impact point. It can also fire when something on
 * the car or object layers lies straight ahead.
 */
using UnityEngine;

public class LocalDriveAI : MonoBehaviour
{
    private CarInput input;
    private Transform predictionMark;

    private int layerMask;
    private int destructibleLayerMask;

    public float toleranceDegrees = 10.0f;
    public float entryAngle;
    public float shootDistanceCheck = 100.0f;

    public bool shootEnabled = false;

    void Start()
    {
        input = GetComponent<CarInput>();

        layerMask = (1 << Layers.Objects) | (1 << Layers.Floor);
        destructibleLayerMask = (1 << Layers.Car) | (1 << Layers.Objects);


        // The marker is created once per AI from the race control's prefab.
        predictionMark = Instantiate(SinglePlayerRaceControl.instance.predictionMarker) as Transform;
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
            if (Physics.Raycast(transform.position, rigidbody.velocity, out hit, 1000.0f, layerMask))
            {
                Vector3 surfaceNormal = hit.normal;

                // A normal of (0, 1) gives 0° and (−0.71, 0.71) gives 45°, aligning the car's up
                // axis with the surface.
                float desiredOrientation = Mathf.Atan2(-surfaceNormal.x, surfaceNormal.y) * Mathf.Rad2Deg + entryAngle;
                float deltaDegrees = Mathf.DeltaAngle(transform.eulerAngles.z, desiredOrientation);
                if (Mathf.Abs(deltaDegrees) >= toleranceDegrees)
                {
                    input.rotate = Mathf.Sign(deltaDegrees);
                }
                else
                {
                    input.rotate = Mathf.Sign(deltaDegrees) * Mathf.Sqrt(Mathf.Abs(deltaDegrees) / toleranceDegrees);
                }
                
                predictionMark.position = hit.point;
                predictionMark.renderer.enabled = true;
            }
            else
            {
                predictionMark.renderer.enabled = false;
            }
        }

        if (shootEnabled)
        {
            // Fires whenever anything on the destructible layers is within shootDistanceCheck
            // units straight ahead.
            if (Physics.Raycast(transform.position, transform.right, shootDistanceCheck, destructibleLayerMask))
            {
                input.shoot = 1.0f;
            }
        }
    }
}
