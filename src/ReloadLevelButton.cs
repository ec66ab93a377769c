/*
 * Turns off keyboard autorotation at Start, and loads the first build scene when a click lands in
 * the top-left corner.
 */
using UnityEngine;

public class ReloadLevelButton : MonoBehaviour {
	
	// Use this for initialization
	void Start ()
	{
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		iPhoneKeyboard.autorotateToLandscapeLeft = false;
		iPhoneKeyboard.autorotateToLandscapeRight = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown(0)) {
			Vector3 mousePos = Input.mousePosition;
			// Dividing by the screen size gives resolution-independent coordinates: a click at
			// (100, 700) on an 800×800 screen becomes (0.125, 0.875), which is inside the zone.
			mousePos.x /= Screen.width;
			mousePos.y /= Screen.height;
	    	if (mousePos.x < .2f && mousePos.y > .8f) {
				Application.LoadLevel(0);            	
			}
		}
	}
}
