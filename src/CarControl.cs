/*
 * Drives a wheeled car from CarInput by setting motor and brake torque on its WheelColliders each
 * frame, and moves and spins the wheel graphics to follow them. Start derives the constants of a
 * torque curve: a ramp from standstill, a flat band at full motorTorque, and a falling
 * power-limited part that reaches zero at topSpeed. FixedUpdate adds air-rotation torque when no
 * wheel is grounded, downforce when any wheel is, and forward force while boostTime is positive.
 * Start must run first, since it fetches the CarInput that both update methods read.
 */
using UnityEngine;


[System.Serializable]
public class RuntimeWheel 
{
	public WheelCollider wheelCollider;
	public Transform wheelGraphic;	
	public bool driveWheel = false;
	public float brakeTorque;	
}

public class CarControl : MonoBehaviour 
{
	public float motorTorque = 20.0f;
	public Vector3 centerOfMass = new Vector3(0,-0.5f, 0);
	public float rotationTorque = 10.0f;
	public float topSpeed = 20.0f; //m/s
	public float startTorqueFactor = 0.5f;
	public float lowSpeedFullTorque= 0.2f; //m/s	
	public float topSpeedFullTorque = 1f; //m/s	
	
	public RuntimeWheel[] wheels;
		
	public float boostForce = 10f;
   	public float boostDuration = 2f;
		public float stabilityDownforce;

	float enginePower; //HP	
	float dragTorque; //N/m	
	CarInput input;
	
	public ParticleEmitter boostParticleSystem;
	
	public float boostCooldown = 0.0f;
   	private float boostTime;
		
	void Start () 
	{
		rigidbody.centerOfMass = centerOfMass;
		
		// With the defaults (motorTorque 20, topSpeedFullTorque 1, topSpeed 20), dragTorque =
		// 20/19 ≈ 1.05 and enginePower ≈ 21.05. The power branch in Update then gives 21.05/1 −
		// 1.05 = 20 at speed 1, so it joins the flat band without a step, and 21.05/20 − 1.05 = 0
		// at speed 20. The divisor is zero when topSpeed equals topSpeedFullTorque.
		dragTorque = motorTorque * topSpeedFullTorque/(topSpeed - topSpeedFullTorque);
		enginePower = dragTorque * topSpeed;
		input = GetComponent<CarInput>();
	}
	
	void Update ()  
	{		
		// Ground speed in m/s comes from the first wheel only, as |rpm|·2π/60·radius, so wheels
		// must not be empty.
		float speed = Mathf.PI * Mathf.Abs(wheels[0].wheelCollider.rpm) / 30 * wheels[0].wheelCollider.radius;	
				
		float torque = 0;
		float throttle = input.accelerate;				
		
		if (throttle > 0)
		{
			if (speed < lowSpeedFullTorque)
			{
				// Ramps from startTorqueFactor·motorTorque at standstill up to motorTorque at
				// lowSpeedFullTorque; with the defaults, speed 0.1 gives (0.5 + 0.5·0.5)·20 = 15.
				torque = (startTorqueFactor + (1-startTorqueFactor)*(speed/lowSpeedFullTorque)) * motorTorque;
			}
			else if (speed > topSpeedFullTorque)
			{
				torque = Mathf.Max(0, (enginePower / Mathf.Abs(speed)) - dragTorque);
			}
			else
			{
				torque = motorTorque;
			}
		}		
		
		for (int i=0; i < wheels.Length; i++)
		{
			Transform graphics = wheels[i].wheelGraphic;
			WheelCollider wheelCollider = wheels[i].wheelCollider;
						
			if (wheels[i].driveWheel)
			{
				wheelCollider.motorTorque = torque;
			}
			else
			{
				// WheelCollider keeps its last motorTorque, so non-drive wheels are zeroed every
				// frame.
				wheelCollider.motorTorque = 0;	
			}
			
			if (throttle < 0)
			{
				wheelCollider.brakeTorque = wheels[i].brakeTorque;
			}
			else
			{
				wheelCollider.brakeTorque = 0;
			}

			WheelHit  hitInfo = new WheelHit();			
			if (wheelCollider.GetGroundHit(out hitInfo))
			{
        		Vector3 tempPos = graphics.localPosition;    
        		// Places the graphic where the tyre meets the hit point: the collider's local y,
        		// plus the radius, plus the hit's height in the collider's own space.
        		tempPos.y = wheelCollider.transform.localPosition.y + wheelCollider.radius + wheelCollider.transform.InverseTransformPoint(hitInfo.point).y;
				graphics.localPosition = tempPos;
			}
			else                                 
			{
	          	graphics.position = wheelCollider.transform.position + -wheelCollider.transform.up * wheelCollider.suspensionDistance;	          		
	        }
	               
	        for (int j=0; j < graphics.childCount; j++)
	        {        
				Transform child = graphics.GetChild(j);
				if (child.CompareTag("Rotate"))                               	               
	        	    child.localRotation *= Quaternion.Euler(0, 0, -Time.deltaTime * wheelCollider.rpm * 6);
	        }
	   	}
	   	
	   	// Pins the car to the z = 0 plane after each frame.
	   	transform.position = new Vector3(transform.position.x, transform.position.y, 0);
	   	
	   	if(boostTime>0)
			boostParticleSystem.Emit();
		
	}
   
    void FixedUpdate()
    {	                                       	
		bool isGrounded = false;
    	for (int i=0; i < wheels.Length; i++)
		{
			// True if at least one wheel touches ground; with no wheels the car counts as
			// airborne.
			isGrounded = isGrounded || wheels[i].wheelCollider.isGrounded;
		}

        if (!isGrounded)      	
        	rigidbody.AddRelativeTorque(0, 0, -input.rotate * Time.deltaTime * rotationTorque);
    	    
    	if (isGrounded)
    	{
    		rigidbody.AddRelativeForce(0, -stabilityDownforce, 0);

    	}
    	
    	if(boostTime > 0)
    		rigidbody.AddRelativeForce(boostForce, 0, 0, ForceMode.Acceleration);
    	
    	boostTime -= Time.deltaTime;
    }	
}
