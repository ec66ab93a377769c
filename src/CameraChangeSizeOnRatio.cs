/*
 * On Awake, scales an orthographic camera's size by baseRatio × height / width and keeps the
 * change in a static delta. For example, at 1920×1080 a size of 10 becomes 8.4375, so delta is
 * −1.5625.
 */
using UnityEngine;

public class CameraChangeSizeOnRatio : MonoBehaviour 
{
	public const float baseRatio = 1.5f;
	static float delta = 0;
	
	void Awake()
	{
		Camera cam = camera;
		if (!cam.isOrthoGraphic)
			return;
		
		float originalValue = cam.orthographicSize;
		
		cam.orthographicSize = cam.orthographicSize * baseRatio/cam.pixelWidth*cam.pixelHeight;
		delta = cam.orthographicSize - originalValue;
	}
	
	public static float GetDelta()
	{
		return delta;
	}
}
