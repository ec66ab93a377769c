/*
 * Any collision makes the door broadcast OnDeath to its own components, which spawns the explosao
 * prefab at the door's pose and destroys the door.
 */
using UnityEngine;

public class DoorCollision : MonoBehaviour {

    public GameObject explosao;
    void OnCollisionEnter(Collision collision) {
        // SendMessage reaches every component on this GameObject that has an OnDeath method,
        // including this one.
        SendMessage ("OnDeath");
    }

    void OnDeath() {
        Instantiate(explosao, transform.position, transform.rotation);
        Destroy (gameObject);
    }
}
