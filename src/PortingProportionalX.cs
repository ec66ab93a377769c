/*
 * On tablet-like screens, scales this object's x position by 1.125 once in Awake.
 */
using UnityEngine;

public class PortingProportionalX : MonoBehaviour {
	
	void Awake () {
		if (PortingHelper.IsIPad()) {
			transform.position = new Vector3(PortingHelper.IPhoneToIPadX(transform.position.x), transform.position.y, transform.position.z);
		}
	}
	
}
