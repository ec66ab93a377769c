/*
 * A trigger on a car part that sends OnBadLand to the car root whenever it enters or stays
 * touching the objects or floor layer.
 */
using UnityEngine;

public class DestroyOnTouch : MonoBehaviour {

    private CarControlNoTorque     root;
	
	// Use this for initialization
	void Start () {
        root = transform.root.GetComponent<CarControlNoTorque>();
        // Forced to be a trigger so contacts raise the trigger events below.
        collider.isTrigger = true;
        
	}
	
    void OnTriggerEnter (Collider collider) {
        if (collider.gameObject.layer == Layers.Objects || collider.gameObject.layer == Layers.Floor)
        {
            root.SendMessage("OnBadLand");
        }
    }
    
    /// <summary>
    /// Stay repeats the message every physics step while contact lasts.
    /// </summary>
    void OnTriggerStay (Collider collider) {
        if (collider.gameObject.layer == Layers.Objects || collider.gameObject.layer == Layers.Floor) 
        {
            root.SendMessage("OnBadLand");
        }
    }
}
