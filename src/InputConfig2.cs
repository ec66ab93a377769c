/*
 * Steers a car by tilting the device and maps touch buttons to CarInput values. Update runs each
 * frame once SetInput has supplied a CarInput. It reads the accelerometer, turns the tilt into a
 * rotate target of -1, 0 or +1, flips that target when the device was last held LandscapeRight,
 * and sets the main camera roll. Shoot, Break and Pause are wired to buttons in Start, and Accel
 * toggles a camera that rolls with the tilt.
 */
using System;
using UnityEngine;

public class InputConfig2:MonoBehaviour {
	private CarInput input;
	private Transform buttonsOffset;
	public GameObject PauseMenu;
	public GameObject PauseMenuWithWelrolin;
	private UIButton[] buttons;

	public float offsetFactor = 4;
	public float minAngleToMove = 10;
	public float maxAngleToMove = 70;
	public float sensitivity = 100;

	/// <summary>
	/// Only landscape readings update this, so frames taken while the device is flat or in portrait
	/// keep the previous steering sign.
	/// </summary>
	private DeviceOrientation lastValidOrientation = DeviceOrientation.LandscapeLeft;

	void Start() {
		buttonsOffset = transform.FindChild("BottomOffset");
		Transform topOffset = transform.FindChild("TopOffset");

		IUIObject shootButtonScript = (IUIObject) buttonsOffset.FindChild("ShootButton").GetComponent(typeof(IUIObject));
		shootButtonScript.AddInputDelegate(Shoot);

		IUIObject breakButtonScript = (IUIObject) buttonsOffset.FindChild("BreakButton").GetComponent(typeof(IUIObject));
		breakButtonScript.AddInputDelegate(Break);
		
		IUIObject pauseScript = (IUIObject)topOffset.FindChild("PauseButton").GetComponent(typeof(IUIObject));
		pauseScript.AddInputDelegate(Pause);
		
		// The camera is cached once here, and Update then rewrites its rotation every frame.
		mainCamera = Camera.main.gameObject;
		crazyCamera = false;
	}
	void OnApplicationPause() {
		if(Time.timeScale!=0) {
			Instantiate(PauseMenu);
		}
	}

	public void SetOffset(float offset) {
		if (buttonsOffset==null) {
			buttonsOffset=transform.FindChild("BottomOffset");
		}
		buttonsOffset.localPosition = new Vector3(0, offset*offsetFactor - CameraChangeSizeOnRatio.GetDelta());
	}

	public void SetOpacity(float opacity) {
		if (buttonsOffset==null) {
			buttonsOffset=transform.FindChild("BottomOffset");
		}
		if (buttons==null) {
			buttons = buttonsOffset.GetComponentsInChildren<UIButton>();
		}
		
		for (int i=0;i<buttons.Length;i++)
			buttons[i].SetColor (new Color(1,1,1, opacity*.8f + .2f));
	}
	
	/// <summary>
	/// Proportional variant: it has a 5 degree dead zone, then uses angle/30 clamped to ±1, so 15
	/// degrees gives 0.5 and 45 degrees gives 1.
	/// </summary>
	void Update2() {
		float direction = 0;
			Vector3 acc = Input.acceleration;
		print (acc);
		// 57.29578 converts Atan2 radians to degrees; using |x| keeps the angle between -90 and
		// 90, so only y decides the sign.
		float angle = (float)(57.29578*Math.Atan2(acc.y, Math.Abs(acc.x)));
		if (Math.Abs (angle)>=5) {
			direction = Mathf.Clamp(angle/30, -1, 1);
		}
		if (Mathf.Sign(input.rotate) != Mathf.Sign(direction)) {
			input.rotate = 0;
		}
		input.rotate = Mathf.MoveTowards (input.rotate, direction, sensitivity*Time.deltaTime);
	}
	/// <summary>
	/// Same tilt steering as in Update, but without orientation flipping and with a debug print.
	/// </summary>
	void Update3() {
		float direction = 0;
		Vector3 acc = Input.acceleration;
		print (acc);
		float angle = (float)(57.29578*Math.Atan2(acc.y, Math.Abs(acc.x)));
		if (Math.Abs (angle)>=10) {
			direction = Mathf.Sign(angle);
		}
		if (Mathf.Sign(input.rotate) != Mathf.Sign(direction)) {
			input.rotate = 0;
		}
		input.rotate = Mathf.MoveTowards (input.rotate, direction, sensitivity*Time.deltaTime);
	}
	void Update() {
		// This early return also skips the hardware Back/Menu check and the camera update until
		// SetInput runs.
		if(input==null) {
			return;
		}
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight) {
			lastValidOrientation = Input.deviceOrientation;
		}
		if((AndroidHardButtons.Back==AndroidHardButtons.ButtonState.JustPressed ||
			AndroidHardButtons.Menu==AndroidHardButtons.ButtonState.JustPressed) &&
		   Time.timeScale!=0 && gameObject.active)
		{
			Instantiate(PauseMenu);
		}
		float direction = 0;
		Vector3 acc = Input.acceleration;
		float angle = (float)(57.29578*Math.Atan2(acc.y, Math.Abs(acc.x)));
		// A tilt under 10 degrees gives direction 0, and anything beyond gives a full ±1, with no
		// proportional steering.
		if (Math.Abs (angle)>=10) {
			direction = Mathf.Sign(angle);
		}
		// Mathf.Sign returns 1 for 0, so a zero target resets only a negative rotate, while a
		// positive one is eased down below. Switching sides snaps rotate to 0 first instead of
		// sweeping across.
		if (Mathf.Sign(input.rotate) != Mathf.Sign(direction)) {
			input.rotate = 0;
		}
		// With sensitivity 100 and a frame of about 0.017 s the step is about 1.7, so rotate
		// reaches its target in one frame; lower values smooth the steering.
		if (lastValidOrientation == DeviceOrientation.LandscapeRight) {
			input.rotate = Mathf.MoveTowards (input.rotate, -direction, sensitivity*Time.deltaTime);
		}
		else {
			input.rotate = Mathf.MoveTowards (input.rotate, direction, sensitivity*Time.deltaTime);
		}
		// crazy ass camera
		if (crazyCamera) {
			// Each frame closes half the gap between the camera roll and the tilt angle, so a 20
			// degree tilt starting from 0 gives 10, 15, then 17.5 degrees.
			mainCamera.transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(mainCamera.transform.eulerAngles.z, angle, .5f));
		}
		else {
			// Any roll set on the main camera elsewhere is cleared here every frame.
			mainCamera.transform.eulerAngles = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Reset runs, then accelerate is forced to 1, so the car drives forward unless Break is held.
	/// </summary>
	private void SetInput(CarInput carInput) {
		input=carInput;
		carInput.Reset ();
		input.accelerate = 1;
	}

	private void Break(ref POINTER_INFO ptr) {
		if (input==null) {
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			input.accelerate = -1;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || 
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			input.accelerate = 1;
		}
	}
	private void Shoot(ref POINTER_INFO ptr) {
		if (input==null) {
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			input.shoot = 1;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || 
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			input.shoot = 0;
		}
	}
	private void CWArrow(ref POINTER_INFO ptr) {
		if (input==null) {
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			input.rotate = -1;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || 
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			input.rotate = 0;
		}
	}
	private void CCWArrow(ref POINTER_INFO ptr) {
		if (input==null) {
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			input.rotate = 1;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || 
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
		         ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			input.rotate = 0;
		}
	}

	private void Accel(ref POINTER_INFO ptr) {
		if (input==null) {
			return;
		}
		// Only a TAP toggles the rolling camera; the flag is the crazyCamera field below, which
		// Start sets to false.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			crazyCamera = !crazyCamera;
		}
	}
	bool crazyCamera;
	GameObject mainCamera;
	private void Pause(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && Time.timeScale!=0 && gameObject.active) {
			Instantiate(PauseMenu);
		}
	}
}
