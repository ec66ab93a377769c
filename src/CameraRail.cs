/*
 * Describes ground height along x as an AnimationCurve offset by the object's position captured at
 * Start. GetHeightAt uses those Start offsets, while RecalculateMinMax uses the current position.
 */
using UnityEngine;

public class CameraRail : MonoBehaviour {
	
	public AnimationCurve rail;
	public float minX,maxX;
	
	private float xOffset,yOffset;
	
	// Use this for initialization
	void Start () 
	{
		xOffset = transform.position.x;
		yOffset = transform.position.y;
	}
	
	public void RecalculateMinMax()
	{
		// minX and maxX span the first to last key times shifted into world x. The curve must have
		// at least one key.
		minX = rail.keys[0].time + transform.position.x;
		maxX = rail.keys[rail.keys.Length-1].time + transform.position.x;
	}
	
	public float GetHeightAt(float position)
	{
		return yOffset + rail.Evaluate(position-xOffset);
	}
}
