/*
 * Asks a rewards server how many friends redeemed the player's code and pays coins for them. Start
 * does nothing on iPhone and lets only one instance run at a time through the static running flag.
 * It keeps the object alive across scene loads while FetchFriends waits on the request, then adds
 * any count left in friends_fetched. Award pays out only when a CoinAwarder object exists;
 * otherwise it stores the total for a later run.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class FriendsRedeemedChecker : MonoBehaviour {


	int friendsFetched;
	
	static bool running = false;

	// Use this for initialization
	IEnumerator Start () 
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Destroy(gameObject);
			yield break;
		}
		
		if (running)
		{
			Destroy(gameObject);
			yield break;
		}
		running = true;
		
		LoadScreen.DontDestroy(gameObject);
		
		yield return StartCoroutine(FetchFriends());
		
		int friends = friendsFetched;
		
		friends += ValteRixPlayerPrefs.GetInt("friends_fetched");
		if (friends > 0) 
		{
			Award(friends);
		}
		running = false;
		Destroy(gameObject);
		yield break;
	}
	
	IEnumerator FetchFriends()
	{
		friendsFetched = 0;
		
		string myCode = ValteRixPlayerPrefs.GetString("my_redemption_code", string.Empty);
		// Without an eight-character code no request is made and the count stays zero.
		if (myCode.Length != 8) yield break;
		
		string url = "http://www.games.example/rewards/get_coins.php?mine=" + myCode;
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null) yield break;
		string answer = www.text.Trim();
		if (answer.Length <= 0) yield break;
		try {
			friendsFetched = int.Parse(answer);
		}
		catch (System.FormatException e) {
			friendsFetched = 0;
			print(e.StackTrace);
		}
		
	}
	
	void Award(int friends)
	{
		GameObject coinAwarder =GameObject.Find("CoinAwarder");
		if (coinAwarder != null)
		{
			int coins = friends * GlobalVars.COINS_PER_FRIEND;
			AlertDialog.OpenAlert1("Code redeem", friends.ToString() + " friend" + (friends == 1? "": "s")+ ": +" + coins + " cash", "Ok", "");
			// Example: with a stored Money of 500 and 3 friends, Money becomes 500 + 3 ×
			// COINS_PER_FRIEND, and the pending count is cleared.
			ValteRixPlayerPrefs.SetInt("Money", ValteRixPlayerPrefs.GetInt("Money", GlobalVars.initialMoney)+ GlobalVars.COINS_PER_FRIEND * friends);
			ValteRixPlayerPrefs.SetInt("friends_fetched", 0);	
		}
		else {
			ValteRixPlayerPrefs.SetInt("friends_fetched", friends);	
		}
	}
}
