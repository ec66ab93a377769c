using UnityEngine;

public class SetXYByDeltaInCamera : MonoBehaviour {
	
	public float factorX;
	public float factorY;
	// Use this for initialization
	void Start () {
		// Applied once in Start, offsetting x and y by the camera delta times each factor.
		transform.localPosition = new Vector3(transform.localPosition.x + CameraChangeSizeOnRatio.GetDelta() * factorX, transform.localPosition.y + CameraChangeSizeOnRatio.GetDelta() * factorY, transform.localPosition.z);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
