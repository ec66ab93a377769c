/*
 * Runs the enter-a-friend's-code flow and destroys itself when done. It reads the code, checks its
 * format, gets the player's own code, and sends both to the server. On success it asks how many
 * friends have redeemed the code and pays coins for each one. The static helpers also work without
 * an instance: they start coroutines on the given popup and hand results back through a static
 * field.
 */
using UnityEngine;
using System.Collections;

public class RedeemCodePopup : MonoBehaviour
{
	public const string URL = "http://www.code-rewards.example/3RPrizeX/";
	
	private iPhoneKeyboard keyboard;
	public Popup popup;
	
	/// <summary>
	/// Coroutines cannot return values, so GetMyCode writes its result here. Callers read it after
	/// yielding on GetMyCode.
	/// </summary>
	public static string outGetMyCode = string.Empty;
	void Start()
	{
		StartCoroutine(RedeemAndClose());
	}
	
	/// <summary>
	/// The popup and this object are destroyed whatever the outcome, because every failure path in
	/// RedeemFriendCode ends with yield break.
	/// </summary>
	IEnumerator RedeemAndClose()
	{
		yield return StartCoroutine(RedeemFriendCode());
		if (popup != null)
			Destroy(popup.gameObject);
		Destroy(gameObject);
	}
	
	IEnumerator RedeemFriendCode()
	{
		string friendCode = string.Empty;
		
		popup.Display("Enter your friend's code".ToUpper());
		
		keyboard = iPhoneKeyboard.Open(string.Empty);
		// With no keyboard, a fixed code is used so the rest of the flow can still run.
		if(keyboard == null)
		{
			friendCode = "I53MH4E7"; //For testing in the editor.
			yield return StartCoroutine(popup.DisplayAndWait("Keyboard could not be opened.".ToUpper(), 2.0f));
		}else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			// UI input is blocked while the keyboard is open. On platforms that are neither iPhone
			// nor Android, friendCode stays empty and fails the check below.
			UIManager.instance.blockInput = true;
			while(!keyboard.done)
			{
				yield return null;
			}
			UIManager.instance.blockInput = false;
			friendCode = keyboard.text;
			
		}
		
		// A code passes only with exactly 8 letters or digits after trimming and uppercasing. For
		// example, " ab12cd34 " becomes "AB12CD34"; anything else yields null.
		friendCode = CleanAndCheckString(friendCode);
		if (friendCode == null || friendCode == string.Empty)
		{
			yield return StartCoroutine(popup.DisplayAndWait("Invalid code.".ToUpper(), 2.0f));
			yield break;
		}
		
		popup.Display("Contacting server...".ToUpper());
		
		// outGetMyCode is empty here if the request for the player's own code failed.
		yield return StartCoroutine(GetMyCode());
		string myCode = outGetMyCode;
		
		string url = URL +"redeem_code.php?mine="+myCode+"&friend="+friendCode;
		
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null)
		{
			yield return StartCoroutine(popup.DisplayAndWait("Connection to server could not be estabilished.".ToUpper(), 2.0f));
			yield break;
		}
		string answer = www.text.Trim();
		
		
		// The first character of the reply is a status: '1' means redeemed and '0' means rejected,
		// with the rest shown as the reason. So "0used" shows "ERROR IN CODE REDEMPTION: used.",
		// and any other reply counts as a failure.
		if(answer.Length > 0 && (answer[0] == '0' || answer[0] == '1'))
		{
			if(answer[0] == '1')
				yield return StartCoroutine(popup.DisplayAndWaitForOK("Code successfully redeemed.".ToUpper()));
			else
			{
				yield return StartCoroutine(popup.DisplayAndWaitForOK("Error in code redemption: ".ToUpper() + answer.Substring(1) + "."));
				yield break;
			}
		}else
		{
			yield return StartCoroutine(popup.DisplayAndWait("Connection to server failed.".ToUpper(), 2.0f));
			yield break;
		}
		
		// Passing true tells the coin message to credit the friend just entered separately from
		// the others.
		yield return StartCoroutine(RequestCoinsToServer(popup, myCode, true));
		
		yield return null;
		
	}
	
	string CleanAndCheckString(string s)
	{
		s = s.Trim();
		s = s.ToUpper();
		if (s.Length != 8)
			return null;
		
		for(int i = 0; i < s.Length; ++i)
			if(!char.IsLetterOrDigit(s[i]))
				return null;
		
		return s;
	}
		
	/// <summary>
	/// Reuses a stored code when there is one. Otherwise it requests a new code, keeps at most 8
	/// characters (for example, "ABCD1234XY" becomes "ABCD1234"), and saves it. A network error
	/// stores nothing.
	/// </summary>
	public static IEnumerator GetMyCode()
	{
		string myCode = ValteRixPlayerPrefs.GetString("my_redemption_code", string.Empty);
		
		if(myCode.Length == 0)
		{
			string url = URL +"get_code.php";

			WWW www = new WWW(url);
			yield return www;
			if(www.error != null)
			{
				outGetMyCode = string.Empty;
				yield break;
			}
			
			string answer = www.text.Trim();
			
			string generatedCode = answer;
			if(generatedCode.Length > 8)
				generatedCode = generatedCode.Substring(0, 8);
			
			myCode = generatedCode;
			ValteRixPlayerPrefs.SetString("my_redemption_code", myCode);
			ValteRixPlayerPrefs.Save();
		}
		
		outGetMyCode = myCode;
	}
	
	public static IEnumerator RequestCoinsToServer(Popup popup, string myCode, bool separateFirstFriend)
	{
		string url = URL +"get_coins.php?mine="+myCode;
		
		WWW www = new WWW(url);
		yield return www;
		if(www.error != null)
		{
			// In the flow with a separate first friend, the error shows for 2 seconds. Otherwise
			// it stays on the popup.
			if(separateFirstFriend)
				yield return popup.StartCoroutine(popup.DisplayAndWait("Connection failed.".ToUpper(), 2.0f));
			else
				popup.Display("Connection failed.".ToUpper());
			yield break;
		}
		
		string answer = www.text.Trim();
		
		if(answer.Length <= 0)
		{
			yield return popup.StartCoroutine(popup.DisplayAndWait("Connection to server failed.".ToUpper(), 2.0f));
			yield break;
		}
		// The reply is the number of friends who have entered this player's code. Only a
		// FormatException is caught here.
		int friends = 0;
		bool parsed = true;
		
		try {
		    friends = int.Parse(answer);
		} catch (System.FormatException e) {
		    print(e.StackTrace);
			parsed = false;
		}
		if (!parsed)
		{
			yield return popup.StartCoroutine(popup.DisplayAndWait("Connection to server failed.".ToUpper(), 2.0f));
			yield break;
		}
		
	
		
		
		if(friends > 0)
		{
			// Money starts from GlobalVars.initialMoney if nothing is stored, and grows by
			// COINS_PER_FRIEND for each friend.
			ValteRixPlayerPrefs.SetInt("Money", ValteRixPlayerPrefs.GetInt("Money", GlobalVars.initialMoney) + GlobalVars.COINS_PER_FRIEND * friends);
			ValteRixPlayerPrefs.Save();
			print(ValteRixPlayerPrefs.GetInt("Money", -1));
			
			string congratsString;
			// For example, with 3 friends this reports COINS_PER_FRIEND from this friend and 2 ×
			// COINS_PER_FRIEND from others. The combined form reports 3 × COINS_PER_FRIEND from 3
			// friends.
			if(separateFirstFriend)
			{
				if(friends == 1)
					congratsString = "YOU GOT "+ GlobalVars.COINS_PER_FRIEND.ToString() +" CASH FROM THIS FRIEND!";
				else
					congratsString = "YOU GOT "+ GlobalVars.COINS_PER_FRIEND.ToString() +" CASH FROM THIS FRIEND AND AN EXTRA " +  (GlobalVars.COINS_PER_FRIEND*(friends - 1)).ToString() +" CASH FROM OTHER PEOPLE!";
					
			}else
				congratsString = "YOU GOT "+ (GlobalVars.COINS_PER_FRIEND * friends).ToString() +" CASH FROM "+ friends.ToString() +" FRIENDS WHO ENTERED YOUR CODE!";

			
			yield return popup.StartCoroutine(popup.DisplayAndWaitForOK(congratsString));
		}
	}
}
