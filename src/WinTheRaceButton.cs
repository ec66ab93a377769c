/*
 * A click in the top-right tenth of the screen moves the player's car to the position of the race
 * control object.
 */
using UnityEngine;

public class WinTheRaceButton : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown(0)) {
			Vector2 mousePos = Input.mousePosition;
			mousePos.x /= Screen.width;
			mousePos.y /= Screen.height;
	    	if (mousePos.x > .9f && mousePos.y > .9f) {
				SinglePlayerRaceControl.instance.GetPlayerCar().transform.position = SinglePlayerRaceControl.instance.transform.position;
			}
		}
	}
}
