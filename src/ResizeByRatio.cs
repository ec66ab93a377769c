/*
 * Shrinks this object's scale on Start when the screen is wider than 3:2, dividing by aspect/1.5;
 * at 16:9 that is about 1.19.
 */
using UnityEngine;

public class ResizeByRatio : MonoBehaviour {

	const float nativeRatio = 1.5f;
	// Use this for initialization
	void Start () {
		float ratio = (float)Screen.width / Screen.height;
		float factor = ratio/nativeRatio;
		if (ratio > nativeRatio)
		{
			transform.localScale = new Vector3(transform.localScale.x/factor, transform.localScale.y/factor, transform.localScale.z/factor);
		}
	}

}
