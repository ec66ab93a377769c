/*
 * Turns on-screen touch buttons into CarInput values for one car and opens the pause menu. Start
 * attaches delegates to the named buttons under BottomOffset and TopOffset. Each delegate sets a
 * CarInput field on PRESS and restores it on TAP, RELEASE or RELEASE_OFF, and does nothing until
 * SetInput supplies the CarInput. SetOffset and SetOpacity move and fade the bottom buttons, and
 * they look up their own transforms so they can run before Start.
 */
using UnityEngine;

public class InputConfig1:MonoBehaviour {
	//cache
	private CarInput input;
	public GameObject PauseMenu;
	public GameObject PauseMenuWithWelrolin;
	private Transform buttonsOffset;
	private UIButton[] buttons;

	public float offsetFactor = 4;
	void Start() {
		// Every named child must exist, because each lookup result is dereferenced without a null
		// check.
		buttonsOffset = transform.FindChild("BottomOffset");
		Transform topOffset = transform.FindChild("TopOffset");

		IUIObject breakButtonScript = (IUIObject) buttonsOffset.FindChild("BreakButton").GetComponent(typeof(IUIObject));
		breakButtonScript.AddInputDelegate(Break);

		IUIObject shootButtonScript = (IUIObject) buttonsOffset.FindChild("ShootButton").GetComponent(typeof(IUIObject));
		shootButtonScript.AddInputDelegate(Shoot);

		IUIObject CWArrowScript = (IUIObject) buttonsOffset.FindChild("CWArrow").GetComponent(typeof(IUIObject));
		CWArrowScript.AddInputDelegate(CWArrow);

		IUIObject CCWArrowScript = (IUIObject) buttonsOffset.FindChild("CCWArrow").GetComponent(typeof(IUIObject));
		CCWArrowScript.AddInputDelegate(CCWArrow);

		IUIObject pauseScript = (IUIObject)topOffset.FindChild("PauseButton").GetComponent(typeof(IUIObject));
		pauseScript.AddInputDelegate(Pause);
	}
	void Update() {
		if((AndroidHardButtons.Back==AndroidHardButtons.ButtonState.JustPressed ||
			AndroidHardButtons.Menu==AndroidHardButtons.ButtonState.JustPressed) &&
		   Time.timeScale!=0 && gameObject.active)
		{
			Instantiate(PauseMenu);
		}
	}
	public void SetOffset(float offset) {
		if (buttonsOffset==null) {
			buttonsOffset=transform.FindChild("BottomOffset");
		}
		// Example: an offset of 0.5 with offsetFactor 4 places the buttons at y = 2 minus the
		// camera ratio delta.
		buttonsOffset.localPosition = new Vector3(0, offset*offsetFactor - CameraChangeSizeOnRatio.GetDelta());
	}

	public void SetOpacity(float opacity) {
		if (buttonsOffset==null) {
			buttonsOffset=transform.FindChild("BottomOffset");
		}
		if (buttons==null) {
			buttons = buttonsOffset.GetComponentsInChildren<UIButton>();
		}

		// Alpha maps opacity 0..1 onto 0.2..1, so 0.5 gives 0.6 and the buttons never fully
		// disappear; the button array is cached on the first call, so buttons added later are not
		// tinted.
		for (int i=0;i<buttons.Length;i++)
			buttons[i].SetColor (new Color(1,1,1, opacity*.8f + .2f));
	}

	void OnApplicationPause() {
		if(Time.timeScale!=0) {
			Instantiate(PauseMenu);
		}
	}

	/// <summary>
	/// Reset runs first, then accelerate is forced to 1, so the car drives forward by default and
	/// Break swaps it to -1 only while held.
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
		// PRESS starts the action, and TAP, RELEASE and RELEASE_OFF all end it, so the value is
		// restored however the touch finishes.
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
			// Clockwise sets rotate to -1 and CCWArrow sets +1; releasing either one sets 0, even
			// if the other arrow is still held.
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
	private void Pause(ref POINTER_INFO ptr) {
		// Only a TAP opens the menu, and only while time is running.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && Time.timeScale!=0 && gameObject.active) {
			Instantiate(PauseMenu);
		}
	}
}
