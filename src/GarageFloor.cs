/*
 * Finds GarageGUI on the root in Start; any collision entering this floor clears its falling flag.
 */
using UnityEngine;

public class GarageFloor : MonoBehaviour {
	
	GarageGUI garageGUI;
	
	// Use this for initialization
	void Start () 
	{
		garageGUI = transform.root.GetComponent<GarageGUI>();
	}
	
	void OnCollisionEnter (Collision collision)
	{
		garageGUI.falling = false;
	}
}
