/*
 * Holds curve, material, depth and physics settings for a terrain. Start destroys this component
 * on its first frame, so in the shown code these fields have no runtime effect, and Update is
 * empty.
 */
using UnityEngine;

public class SplineTerrain : MonoBehaviour
{
	public AnimationCurve lowerCurve, upperCurve;
	public Material floorMaterial, upperMaterial, lowerMaterial;
	public float lenght = 10f;
	public bool enableLowerPhysics, enableUpperPhysics=true;
	public TexturingMode texturingMode;
	public float floorTextureOffset;
	public float upperWidth = 0.5f;
	public float lowerWidth = 0.5f;
	public float graphicFloorDepth,upperPositionOffset=0.4f, lowerPositionOffset=0.3f, physicsDepth;
	public int divisionsPerInterval = 10;
	public bool sampleTop = true;
	public float graphicCurvesDepth = 0.1f;
	public float physicsHalfWidth = 1f;
	public bool autoRecalculatePhysics;
	
	void Start()
	{
		Destroy(this);
	}
	
	void Update()
	{
	}
}
