/*
 * On Awake, adjusts an orthographic camera's size for the screen aspect according to zoomType and
 * keeps the change in a static delta shared by every instance, so the last Awake sets it.
 */
using UnityEngine;

public class CameraZoomOnRatio : MonoBehaviour 
{
	public enum ZoomScheme
	{
		Both,
		VerticalMatch,
		HorizontalMatch
	}
	public ZoomScheme zoomType;
	public float baseRatio = 1.5f;
	static float delta = 0;
	
	void Awake()
	{
		Camera cam = camera;
		if (!cam.isOrthoGraphic)
			return;
		
		float originalValue = cam.orthographicSize;
			
		float aspectRatio = ((float)cam.pixelWidth)/cam.pixelHeight;
		
		switch (zoomType)
		{
		case ZoomScheme.HorizontalMatch:
			cam.orthographicSize = cam.orthographicSize*baseRatio/cam.pixelWidth*cam.pixelHeight;
			break;
		case ZoomScheme.VerticalMatch:
			break;
		// Scales only screens wider than baseRatio, matching widths there. Narrower screens keep
		// their original size, as with VerticalMatch.
		case ZoomScheme.Both:
			if (aspectRatio>baseRatio)
				cam.orthographicSize = cam.orthographicSize*baseRatio/cam.pixelWidth*cam.pixelHeight;
			break;
		}
		
		delta = cam.orthographicSize - originalValue;
	}
	
	public static float GetDelta()
	{
		return delta;
	}
}
