/*
 * At Start, makes the receptor script the click target of the Facebook, Twitter and email buttons,
 * so their events reach that script.
 */
using UnityEngine;

public class GameOverShareButtons : MonoBehaviour 
{
	
	public MonoBehaviour gom;
	UIButton[] buttons;
	public MonoBehaviour receptor;
	public UIButton buttonFacebook;
	public UIButton buttonTwitter;
	public UIButton buttonEmail;
	
	public void Start() 
	{
		buttons = new UIButton[3];
		
		// Set the script to receive events
		buttons[0] = buttonFacebook;
		buttons[1] = buttonTwitter;
		buttons[2] = buttonEmail;
	
		foreach (UIButton item in buttons) {
			item.scriptWithMethodToInvoke = receptor;
		}
	}
}
