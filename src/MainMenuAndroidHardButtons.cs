/*
 * Maps Android hardware keys on the main menu, checked each frame. Back closes the topmost layer
 * in a fixed order: an open Popup, then the credits, then the redeem-code screen, and it saves and
 * quits only when none is found. Home always saves and quits. Menu closes a popup or the code
 * screen, then shows and plays the credits in place of the main menu.
 */
using UnityEngine;

public class MainMenuAndroidHardButtons : MonoBehaviour {

	public CreditsGUI credi;
	public MenuButtons main;
	// Update is called once per frame
	void Update () 
	{
		if (AndroidHardButtons.Back == AndroidHardButtons.ButtonState.JustPressed) 
		{
			// Exit or go back if popup
			CreditsGUI credits = (CreditsGUI)GameObject.FindObjectOfType(typeof(CreditsGUI));
			CodeManager codeManager = (CodeManager)GameObject.FindObjectOfType(typeof(CodeManager));
			Popup popup = (Popup)GameObject.FindObjectOfType(typeof(Popup));
			
			if (popup != null)
			{
				GameObject.Destroy(popup.gameObject);
			}
			else if (credits != null)
			{
				credits.MorreDiabo();
			}
			else if (codeManager != null)
			{
				codeManager.doBackToMainMenu();
			}
			else {
				// Prefs are saved first so pending changes are kept when the app exits.
				ValteRixPlayerPrefs.Save();
				Application.Quit();
			}
		}
		if (AndroidHardButtons.Home == AndroidHardButtons.ButtonState.JustPressed) 
		{
			// Exit always
			ValteRixPlayerPrefs.Save();
			Application.Quit();
		}
		if (AndroidHardButtons.Menu == AndroidHardButtons.ButtonState.JustPressed) 
		{
			CodeManager codeManager = (CodeManager)GameObject.FindObjectOfType(typeof(CodeManager));
			Popup popup = (Popup)GameObject.FindObjectOfType(typeof(Popup));
			
			if (popup != null)
			{
				GameObject.Destroy(popup.gameObject);
			}
			else if (codeManager != null)
			{
				codeManager.doBackToMainMenu();
			}
			main.gameObject.SetActiveRecursively(false);
			credi.gameObject.SetActiveRecursively(true);
			credi.play();
		}	
	}
}
