/*
 * Static helpers that detect a tablet-shaped screen and map screen fractions and iPhone x
 * positions for the main camera.
 */
using UnityEngine;

public class PortingHelper : MonoBehaviour {
	
	public static bool IsIPad() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return iPhoneSettings.generation == iPhoneGeneration.iPad1Gen || iPhoneSettings.generation == iPhoneGeneration.iPad2Gen;
		} else {
			// Height over width must exceed 0.7: a 4:3 screen gives 0.75 and counts, while 16:9
			// gives 0.5625 and does not.
			return 1 / Camera.main.aspect > 0.7f;
		}
	}
	
	public static Vector3 ScreenToWorldXYZ(float percX, float percY, float z) {
	    Camera c = Camera.main;
		float orthographicSize = c.orthographicSize;
		float worldScreenWidth = orthographicSize * c.aspect;
		return new Vector3((percX - 0.5f) * 2 * worldScreenWidth, (percY - 0.5f) * 2 * orthographicSize, z);
	}
	
	public static float IPhoneToIPadX(float x) {
		return x * 1.125f;
	}
}
