using UnityEngine;

public class GarageAndroidHardButtons : MonoBehaviour {
	
	// Update is called once per frame
	void Update ()
	{
		// Back returns to the main menu, but not while a transaction is in progress.
		if (!AddCoins.ongoingTransaction  && AndroidHardButtons.Back == AndroidHardButtons.ButtonState.JustPressed) {
			LoadScreen.LoadUsingLoadingScreen("MainMenu");
		}
	}
}
