/*
 * Places a shadow sprite on the ground under the parent car each frame. A downward ray against the
 * ground layers gives the shadow's position and its tilt to the surface. The car's rotated box
 * gives its width, and the slope and height fade it. The shadow is hidden when the ray misses or
 * when the parent's CarControlNoTorque is not simulating.
 */
using UnityEngine;

public class CarShadow : MonoBehaviour {
	/// <summary>
	/// This is bits 10 and 11 (1 &lt;&lt; 10 plus 1 &lt;&lt; 11), so the ray hits only those two
	/// layers.
	/// </summary>
	private const int groundLayerMask = 1024 + 2048;
	private CarControlNoTorque carControl;
	private Transform parentTransform;
	private Transform transformRef;
	private PackedSprite sprite;
	public float zDepth = -2f;
	public float halfX = 2f;
	public float halfY = 0.5f;
	private float diagonal;
	private float cornerAngle;
	
	private void Start() {
		transformRef = transform;
		parentTransform = transformRef.parent;
		sprite = GetComponent<PackedSprite>();
		carControl = parentTransform.GetComponent<CarControlNoTorque>();
		
		diagonal = Mathf.Sqrt(halfX * halfX + halfY * halfY);
		cornerAngle = Mathf.Atan2(halfY, halfX);
	}
	
	private void Update() {
		if (carControl && !carControl.isSimulating) {
			renderer.enabled = false;
			return;
		}
		
		RaycastHit hit;
		if (Physics.Raycast(parentTransform.position, Vector3.down, out hit, float.PositiveInfinity, groundLayerMask)) {
			renderer.enabled = true;
			Vector3 shadowPos = hit.point;
			shadowPos.z = zDepth;
			transformRef.position = shadowPos;
			// The angle turns the sprite's up axis onto the surface normal; flat ground (0, 1)
			// gives 0.
			transformRef.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-hit.normal.x, hit.normal.y) * Mathf.Rad2Deg);
			
			float alpha = parentTransform.rotation.eulerAngles.z * Mathf.Deg2Rad;
			// This is the horizontal extent of the car's box turned by alpha. With the defaults,
			// an unrotated car gives 2.06 × cos(0.245) = 2, which is halfX, and a car at 90
			// degrees gives 0.5, which is halfY.
			float length = diagonal * Mathf.Max(Mathf.Abs(Mathf.Cos(alpha + cornerAngle)), Mathf.Abs(Mathf.Cos(alpha - cornerAngle)));
			// Dividing by normal.y widens the shadow on slopes; a 45 degree slope (normal.y about
			// 0.707) makes it about 1.41 times wider.
			transformRef.localScale = new Vector3(length / hit.normal.y, 1, 1);
			
			// Intensity is full within 10 units of the car and halves at 20.
			float intensity = Mathf.Min(1f, 10f / hit.distance);
			sprite.SetColor(new Color(1f, 1f, 1f, hit.normal.y * hit.normal.y * intensity));
		}
		else {
			renderer.enabled = false;
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawWireCube(transform.parent.position, new Vector3(2 * halfX, 2 * halfY, 1));
	}
}
