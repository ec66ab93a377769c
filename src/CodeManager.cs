/*
 * Runs the redeem-code screen. Start dismisses the bar menu panel, and doBackToMainMenu swaps this
 * screen for the main menu and brings the bar back in. OnRedeemCode opens at most one popup at a
 * time: a RedeemCodePopup when an eight-character code is stored, otherwise a five-second message.
 */
using UnityEngine;

public class CodeManager : MonoBehaviour {

	public GameObject popupPrefab;
	
	GameObject popup;
	public GameObject RedeemCodeScreen;
	public GameObject MainMenu;
	public GameObject ValteRixBarMenu;

	
	public AudioClip backSound;
	public void doBackToMainMenu ()
	{
		AudioSource.PlayClipAtPoint(backSound, Vector3.zero, 0.5f);
		RedeemCodeScreen.SetActiveRecursively(false);
		MainMenu.SetActiveRecursively(true);

		ValteRixBarMenu.GetComponent<UIPanel>().StartTransition("Bring In Forward");
	}
	
	void Awake()
	{

	
	}
	
	public void Start()
	{
		ValteRixBarMenu.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
	}
	
	
	public void OnRedeemCode()
	{
		AudioSource.PlayClipAtPoint(backSound, Vector3.zero, 0.5f);
		string code = ValteRixPlayerPrefs.GetString("my_redemption_code", string.Empty);
		// popup stays set until the instantiated object is destroyed, so repeated presses open no
		// second popup.
		if (popup == null) 
		{
			popup = Instantiate(popupPrefab) as GameObject;
			
			if (code.Length == 8) 
			{
				// The RedeemCodePopup sits on a fresh empty GameObject and drives the popup's
				// Popup component.
				GameObject redeemPopup = new GameObject();
				RedeemCodePopup codePopup =redeemPopup.AddComponent<RedeemCodePopup>();
				codePopup.popup = popup.GetComponent<Popup>();
			} 
			else 
			{
				string message = "A CODE FOR YOU HAS TO BE RETRIEVED FROM THE SERVER BEFORE YOU CAN ADD FRIENDS' CODES.";
				
				StartCoroutine(popup.GetComponent<Popup>().DisplayAndWait(message, 5) );
			}
			
			
		}
	}
	
}
