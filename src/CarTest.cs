/*
 * Provides an on-screen tool for choosing among 8 cars and 5 color slots and editing each slot's
 * color. Changing the car or the slot destroys the shown car and spawns a new garage car through
 * the instantiator. The sliders tint that car's Front body sprite. Each edit is stored in the
 * instantiator's entry for the current car, at the current slot. A copied color can be pasted into
 * any car and slot.
 */
using UnityEngine;

public class CarTest : MonoBehaviour {
	int currentCar;
	int currentColorIndex;
	Color color;
	Color copiedColor;
	Transform car;
	PackedSprite front;
	
	public CarInstantiator instantiator;
	
	void Start () {
		InstantiateCar();
	}
	
	private void InstantiateCar() {
		if (car != null) {
			Destroy(car.gameObject);
		}
		
		// Only the car and color indices are set on the CarData.
		CarData carData = new CarData();
		carData.carIndex = currentCar;
		carData.colorIndex = currentColorIndex;
		
		car = instantiator.InstantiateGarageCar(carData);
		car.position = Vector3.zero;
		// With gravity off, the shown car stays at the origin.
		car.rigidbody.useGravity = false;
		
		front = car.FindChild("BodyGraphics").FindChild("Front").GetComponent<PackedSprite>();
		// The sliders start from the new car's own Front tint, made fully opaque.
		color = front.color;
		
		color.a = 1;
	}

	void OnGUI () {
		bool carInstanceChanged = false;
		
		if (GUI.Button(new Rect(0, 0, 0.1f * Screen.width, 0.1f * Screen.height), "<")) {
			// Adding 8 before subtracting keeps the result non-negative, so car 0 wraps to 7.
			currentCar = (currentCar + 8 - 1) % 8;
			carInstanceChanged = true;
		}
		if (GUI.Button(new Rect(0.4f * Screen.width, 0, 0.1f * Screen.width, 0.1f * Screen.height), ">")) {
			currentCar = (currentCar + 1) % 8;
			carInstanceChanged = true;
		}
		
		GUI.Label(new Rect(0.1f * Screen.width, 0, 0.3f * Screen.width, 0.1f * Screen.height), "Current Car: " + instantiator.GetCar(currentCar).fullCar.name);
		
		string colorName = string.Empty;
		switch (currentColorIndex) {
			case 0 : colorName = "yellow"; break;
			case 1 : colorName = "blue"; break;
			case 2 : colorName = "black"; break;
			case 3 : colorName = "green"; break;
			case 4 : colorName = "red"; break;
		}
		
		if (GUI.Button(new Rect(0, 0.1f * Screen.height, 0.1f * Screen.width, 0.1f * Screen.height), "<")) {
			// Same wrap for the 5 color slots: slot 0 goes back to 4.
			currentColorIndex = (currentColorIndex + 5 - 1) % 5;
			carInstanceChanged = true;
		}
		if (GUI.Button(new Rect(0.4f * Screen.width, 0.1f * Screen.height, 0.1f * Screen.width, 0.1f * Screen.height), ">")) {
			currentColorIndex = (currentColorIndex + 1) % 5;
			carInstanceChanged = true;
		}
		
		GUI.Label(new Rect(0.1f * Screen.width, 0.1f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), "Current Color: " + colorName);
		
		// The r, g and b channels hold the values edited as hue, saturation and value. The labels
		// show r times 360 and g and b times 5, so a slider at 0.2 reads 72 for H and 1 for S or
		// V.
		color.r = GUI.HorizontalSlider(new Rect(0.03f * Screen.width, 0.23f * Screen.height, 0.3f * Screen.width, 0.03f * Screen.height), color.r, 0f, 1f);
		GUI.Label(new Rect(0.33f * Screen.width, 0.23f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), "H: " + color.r * 360);
		
		color.g = GUI.HorizontalSlider(new Rect(0.03f * Screen.width, 0.26f * Screen.height, 0.3f * Screen.width, 0.03f * Screen.height), color.g, 0f, 1f);
		GUI.Label(new Rect(0.33f * Screen.width, 0.26f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), "S: " + color.g * 5);
		
		color.b = GUI.HorizontalSlider(new Rect(0.03f * Screen.width, 0.29f * Screen.height, 0.3f * Screen.width, 0.03f * Screen.height), color.b, 0f, 1f);
		GUI.Label(new Rect(0.33f * Screen.width, 0.29f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), "V: " + color.b * 5);
		
		GUI.Label(new Rect(0.55f * Screen.width, 0, 0.3f * Screen.width, 0.1f * Screen.height), "Copied Color: H: " + copiedColor.r * 360 + " S: " + copiedColor.g * 5 + " V: " + copiedColor.b * 5);
		
		if (GUI.Button(new Rect(0.55f * Screen.width, 0.1f * Screen.height, 0.1f * Screen.width, 0.1f * Screen.height), "Copy")) {
			copiedColor = color;
		}
		if (GUI.Button(new Rect(0.65f * Screen.width, 0.1f * Screen.height, 0.1f * Screen.width, 0.1f * Screen.height), "Paste")) {
			color = copiedColor;
			front.SetColor(color);
			// When the array is missing or not 5 long, it is replaced by 5 new entries, which
			// drops any colors stored for that car's other slots.
			if (instantiator.GetCar(currentCar).colors == null || instantiator.GetCar(currentCar).colors.Length != 5) {
				instantiator.GetCar(currentCar).colors = new Color[5];
			}
			instantiator.GetCar(currentCar).colors[currentColorIndex] = color;
		}
		if (GUI.Button(new Rect(0.55f * Screen.width, 0.2f * Screen.height, 0.3f * Screen.width, 0.1f * Screen.height), "Clear Color")) {
			// Clear writes this fixed opaque color into the current slot.
			color = new Color(0, 0.2f, 0.2f, 1f);
			front.SetColor(color);
			if (instantiator.GetCar(currentCar).colors == null || instantiator.GetCar(currentCar).colors.Length != 5) {
				instantiator.GetCar(currentCar).colors = new Color[5];
			}
			instantiator.GetCar(currentCar).colors[currentColorIndex] = color;
		}
		
		if (carInstanceChanged) {
			InstantiateCar();
		}
		
		// Whenever GUI.changed is set, the current color goes to the Front sprite and into the
		// current car's current slot.
		if (GUI.changed) {
			front.SetColor(color);
			if (instantiator.GetCar(currentCar).colors == null || instantiator.GetCar(currentCar).colors.Length != 5) {
				instantiator.GetCar(currentCar).colors = new Color[5];
			}
			instantiator.GetCar(currentCar).colors[currentColorIndex] = color;
		}
	}
}
