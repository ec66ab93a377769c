using UnityEngine;

/// <summary>
/// On any trigger contact it sends OnDeath to itself, and it pushes against cars. A physical
/// collision destroys it.
/// </summary>
public class SpeedReducer : MonoBehaviour
{
    public float appliedForce = 10000000.0f;

	void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == Layers.Car)
        {
            // The force is opposite and proportional to the car's velocity. A velocity of 2 along
            // x with the default value gives -2e7 along x.
            collider.attachedRigidbody.AddForce(-appliedForce * collider.attachedRigidbody.velocity, ForceMode.Force);
        }
        SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
    }
    
    void OnCollisionEnter(Collision collision)
    {
        Destroy(gameObject);
    }
}
