/*
 * On first and second generation iPads, shrinks this object's scale by 0.25 on every axis, so a
 * scale of 1 becomes 0.75.
 */
using UnityEngine;

public class boxResizer : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if (iPhoneSettings.generation == iPhoneGeneration.iPad1Gen || iPhoneSettings.generation == iPhoneGeneration.iPad2Gen)
		{
			transform.localScale -= new Vector3(0.25f, 0.25f, 0.25f);
		}
	}
}
