/*
 * Keeps the Corvos particle emitter off until a collider whose root object is named Player enters
 * this trigger, then switches it on.
 */
using UnityEngine;

public class CrowCollision : MonoBehaviour {

    public GameObject Corvos;

	// Use this for initialization
	void Start () {
	
		Corvos.particleEmitter.enabled = false;
	
	}
	
    void OnTriggerEnter(Collider other) {
        if(Corvos != null)
			if(other.transform.root.name == "Player")
				Corvos.particleEmitter.enabled = true;

    }
}
