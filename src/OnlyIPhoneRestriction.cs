using UnityEngine;

public class OnlyIPhoneRestriction : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Always removes its object on start, whatever the platform.
		Destroy(this.gameObject);
	}
}
