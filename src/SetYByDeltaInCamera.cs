/*
 * At Start, sets local x and z to zero and sets local y to delta times factor.
 */
using UnityEngine;

public class SetYByDeltaInCamera : MonoBehaviour {
	public float factor;
	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(0, CameraChangeSizeOnRatio.GetDelta() * factor, 0);
	}


}
