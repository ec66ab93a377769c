/*
 * Builds a runtime car for CarControlNoTorque from inspector settings. Setup is public and is not
 * called in this class. It sets mass, center of mass and drive values, and creates a WheelCollider
 * child for each SetupWheel, positioned from the wheel graphic's local position. The gizmo skips
 * wheels without a graphic and offsets each sphere along that graphic's own down axis.
 */
using UnityEngine;

public class CarSetupNoTorque : MonoBehaviour {
	public Transform centerOfMass;
	public SetupWheel[] wheels;
	public float stabilityDownforce = 10;
	public float weight = 1500;
	public float topSpeed = 20;
	public float topSpeedFullTorque = 1;
	public float acceleration = 50;
	public float boostForce = 20;
	public float boostTimePerFlip = 1;
	public float rotationSpeed = 100;
	
	public void Setup() {
		if (wheels.Length == 0) {
			Debug.LogError("Wheels not set in CarSetup");
			return;
		}
		
		CarControlNoTorque control = GetComponent<CarControlNoTorque>();
		rigidbody.mass = weight;
		rigidbody.centerOfMass = centerOfMass.localPosition;
		control.acceleration = acceleration;
		control.rotationTorque = rotationSpeed * weight;
		control.topSpeed = topSpeed;
		// This clamps the value between 1 and topSpeed minus 1: with topSpeed 20, a value of 25
		// becomes 19.
		control.topSpeedFullTorque = Mathf.Max(1, Mathf.Min(topSpeedFullTorque, topSpeed - 1));
		control.boostForce = boostForce;
		control.boostTimePerFlip = boostTimePerFlip;
		control.stabilityDownforce = stabilityDownforce;
		control.wheels = new RuntimeWheel[wheels.Length];
		
		for (int i = 0; i < wheels.Length; i++) {
			GameObject newWheel = new GameObject("WheelCollider" + (i + 1));
			newWheel.layer = LayerMask.NameToLayer("Car");
			// The collider takes the graphic's local position with z set to 0, so all colliders
			// lie in the car's local z = 0 plane.
			Vector3 wheelPosition = wheels[i].wheelGraphic.localPosition;
			wheelPosition.z = 0.0f;
			newWheel.transform.parent = transform;
			newWheel.transform.localPosition = wheelPosition;
			// The graphic's local rotation comes before the fixed 90 degree turn about y, so a
			// tilted wheel graphic tilts its collider as well.
			newWheel.transform.localRotation = wheels[i].wheelGraphic.localRotation * Quaternion.Euler(0f, 90f, 0f);
			
			WheelCollider col = newWheel.AddComponent<WheelCollider>();
			
			JointSpring spring = new JointSpring();
			spring.spring = wheels[i].suspensionSpring;
			spring.damper = wheels[i].suspensionDamping;
			spring.targetPosition = 0.0f;
	
			col.radius = wheels[i].wheelGraphic.localScale.y * 0.5f;
			col.suspensionSpring = spring;
			col.suspensionDistance =  wheels[i].suspensionLenght;
			
			control.wheels[i] = new RuntimeWheel();
			control.wheels[i].driveWheel = wheels[i].driveWheel;
			control.wheels[i].wheelCollider = col;
			control.wheels[i].wheelGraphic = wheels[i].wheelGraphic;
			control.wheels[i].brakeTorque = wheels[i].brakeTorque;
		}
	}
	
	void OnDrawGizmosSelected () {
		for (int i = 0; i < wheels.Length; i++) {
			// A wheel without a graphic is skipped instead of drawn.
			if (wheels[i].wheelGraphic) {
				float radius = wheels[i].wheelGraphic.localScale.y * 0.5f;
				Gizmos.DrawWireSphere(wheels[i].wheelGraphic.transform.position - wheels[i].wheelGraphic.transform.up * wheels[i].suspensionLenght, radius);
			}
		}
	}
}
