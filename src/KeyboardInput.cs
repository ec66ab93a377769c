/*
 * Maps the keyboard axes and the Fire1 button onto a bound CarInput every frame. It does nothing
 * until SetInput binds a CarInput and resets it.
 */
using UnityEngine;

public class KeyboardInput : MonoBehaviour {
	
	private CarInput input;
	
	private void SetInput(CarInput carInput) {
		input = carInput;
		carInput.Reset();
	}
	
	private void Update() {
		if (input == null) {
			return;
		}
		if (Input.GetAxis("Vertical") > 0f) {
			input.accelerate = 1f;
		}
		else if (Input.GetAxis("Vertical") < 0f) {
			input.accelerate = -1f;
		}
		else {
			input.accelerate = 0f;
		}
		if (Input.GetButton("Fire1")) {
			input.shoot = 1f;
		}
		else {
			input.shoot = 0f;
		}
		// The Horizontal axis is negated, so pressing right gives negative rotation.
		input.rotate = -Input.GetAxis("Horizontal");
	}
}
