/*
 * Builds a runtime car from inspector settings. On Awake, Setup writes mass, center of mass and
 * drive values into the sibling CarControl and creates one WheelCollider child per SetupWheel,
 * placed at that wheel's graphic. The RuntimeWheel array it fills links each collider to its
 * graphic and its drive and brake settings. When the car is selected in the editor, a sphere is
 * drawn for each wheel at the bottom of its suspension travel.
 */
using UnityEngine;

/// <summary>
/// Per-wheel inspector values: suspensionLenght becomes the collider's suspension distance, and
/// suspensionSpring and suspensionDamping become its spring.
/// </summary>
[System.Serializable]
public class SetupWheel {
	public Transform wheelGraphic;
	public bool driveWheel;
	public float brakeTorque = 50;
	public float suspensionLenght = 0.1f;
	public float suspensionSpring = 18500;
	public float suspensionDamping = 50;
}

public class CarSetup : MonoBehaviour {
	public Transform centerOfMass;
	public SetupWheel[] wheels;
	public float stabilityDownforce = 10;
	public float weight = 1500;
	public float topSpeed = 20;
	public float lowSpeedFullTorque = 0.5f;
	public float topSpeedFullTorque = 1;
	public float acceleration = 50;
	public float boostForce = 20;
	public float rotationSpeed = 100;
	
	private void Setup() {
		// An empty array stops setup before the rigidbody or CarControl is touched.
		if (wheels.Length == 0) {
			Debug.LogError("Wheels not set in CarSetup");
			return;
		}
		
		CarControl control = GetComponent<CarControl>();
		rigidbody.mass = weight;
		rigidbody.centerOfMass = centerOfMass.localPosition;
		control.motorTorque = acceleration;
		// Rotation torque scales with mass, so a rotationSpeed of 100 on a 1500 car gives 150000.
		control.rotationTorque = rotationSpeed * weight;
		control.topSpeed = topSpeed;
		// lowSpeedFullTorque is never above the unclamped topSpeedFullTorque.
		control.lowSpeedFullTorque = Mathf.Min(lowSpeedFullTorque, topSpeedFullTorque);
		// This clamps the value between 1 and topSpeed minus 1: with topSpeed 20, a value of 25
		// becomes 19, and with topSpeed 1.5 any value becomes 1.
		control.topSpeedFullTorque = Mathf.Max(1, Mathf.Min(topSpeedFullTorque, topSpeed - 1));
		control.boostForce = boostForce;
		control.stabilityDownforce = stabilityDownforce;
		
		control.wheels = new RuntimeWheel[wheels.Length];
		
		for (int i = 0; i < wheels.Length; i++) {
			GameObject newWheel = new GameObject("WheelCollider" + (i + 1));
			newWheel.layer = Layers.Car;
			newWheel.transform.position = wheels[i].wheelGraphic.position;
			newWheel.transform.parent = transform;
			newWheel.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
			
			WheelCollider col = newWheel.AddComponent<WheelCollider>();
			
			JointSpring spring = new JointSpring();
			spring.spring = wheels[i].suspensionSpring;
			spring.damper = wheels[i].suspensionDamping;
			spring.targetPosition = 0.0f;
	
			// The radius is half the graphic's local y scale, so a graphic scaled 0.8 gives 0.4.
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
	
	private void Awake () {
		Setup();
	}
	
	void OnDrawGizmosSelected () {
		for (int i = 0; i < wheels.Length; i++) {
			float radius = wheels[i].wheelGraphic.localScale.y * 0.5f;
			// Each sphere sits one suspension length below the graphic, along the car's down axis.
			Gizmos.DrawWireSphere(wheels[i].wheelGraphic.transform.position - transform.up * wheels[i].suspensionLenght, radius);
		}
	}
}
