/*
 * Keeps a part on a target point, or on a weighted point between two targets, without changing its
 * own z, and turns it toward a look target plus a fixed angle. Align runs in LateUpdate, in the
 * editor too, and also in Update while playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarMovablePart : MonoBehaviour {

	public Transform targetPosition;
	public Transform secondaryTarget;
	public Transform targetLookAt;
	private Transform cachedTransform;
	public float rotation = 90;
	public float secondaryWeight = 0.5f;
	
	private void Start () {
		cachedTransform = transform;
	}
	
	private void Update () {
		if (Application.isPlaying) {
			Align();
		}
	}
	
	private void LateUpdate() {
		Align();
	}
	
	private void Align() {
		if (targetPosition != null) {
			if (secondaryTarget != null) {
				// A secondaryWeight of 0 gives targetPosition, 1 gives secondaryTarget and 0.5 the
				// midpoint.
				Vector3 targetPos = targetPosition.position + (secondaryTarget.position - targetPosition.position) * secondaryWeight;
				targetPos.z = cachedTransform.position.z;
				cachedTransform.position = targetPos;
			}
			else {
				Vector3 targetPos = targetPosition.position;
				targetPos.z = cachedTransform.position.z;
				cachedTransform.position = targetPos;
			}
		}
		
		if (targetLookAt != null) {
			Vector3 realUp = targetLookAt.position - cachedTransform.position;
			realUp.z = 0;
			// The flattened direction is turned by rotation degrees about z before it becomes the
			// up axis, so with the default 90 the part's up axis is perpendicular to the direction
			// to targetLookAt.
			realUp = Quaternion.Euler(0, 0, rotation) * realUp; 
			cachedTransform.rotation = Quaternion.LookRotation(Vector3.forward, realUp);
		}
	}
}
