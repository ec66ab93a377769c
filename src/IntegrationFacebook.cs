/*
 * Shares a post on Facebook on Android, logging in first when there is no valid session, and
 * offers a login coroutine that waits for the answer. SendScore and SendCode set the static
 * isScore flag and score text that ShareFacebookPost reads later, so the message follows the most
 * recent call. Login and post callbacks are subscribed just before each dialog opens. Whichever
 * success, cancel or failure event fires first unsubscribes them. All state is static, so one flow
 * is tracked for the whole game.
 */
using UnityEngine;
using System.Collections;

public class IntegrationFacebook : MonoBehaviour {
	
	private static bool initd = false;
	
	private static bool loggingIn = false;
	public static bool posted = false;
	
	private static string levelName;
	private static string time;
	private static bool isScore = false;

	private static bool syncLoginAnswered = false;
	private static bool syncLoginWorked = false;

	public static void SendCode()
	{
		isScore = false;
		EnsureInitd();
		
		// With no valid session and no login pending, the login dialog opens and the post waits
		// for the login success callback. Otherwise the post dialog opens at once.
		if (FacebookAndroid.isSessionValid() == false && loggingIn == false)
		{
			RegisterFacebookLoginCallbacks();
			FacebookAndroid.showLoginDialog();
		}
		else
		{
			ShareFacebookPost();
		}
	}
	
	public static void SendScore(string levelName, string time)
	{
		IntegrationFacebook.levelName = levelName;
		IntegrationFacebook.time = time;

		isScore = true;
		EnsureInitd();
		
		if (FacebookAndroid.isSessionValid() == false && loggingIn == false)
		{
			RegisterFacebookLoginCallbacks();
			FacebookAndroid.showLoginDialog();
		}
		else
		{
			ShareFacebookPost();
		}
	}
	
	private static void RegisterFacebookLoginCallbacks()
	{
		// Stays true until either auth event fires.
		loggingIn = true;
		FacebookAndroidManager.authDidSucceedEvent += InitFacebookAfterLogin;
		FacebookAndroidManager.authDidFailEvent += InitFacebookErrorLogin;
	}
	
	private static void UnregisterFacebookLoginCallbacks()
	{
		loggingIn = false;
		FacebookAndroidManager.authDidSucceedEvent -= InitFacebookAfterLogin;
		FacebookAndroidManager.authDidFailEvent -= InitFacebookErrorLogin;
	}
	
	private static void InitFacebookAfterLogin()
	{
		UnregisterFacebookLoginCallbacks();
		ShareFacebookPost();
	}
	
	private static void InitFacebookErrorLogin(string error)
	{
		UnregisterFacebookLoginCallbacks();
	}
	
	private static void ShareFacebookPost()
	{
		// A code share includes the code only when the stored code has exactly eight characters;
		// otherwise the plain invitation is posted.
		string myCode = ValteRixPlayerPrefs.GetString("my_redemption_code", string.Empty);
		string message;
		if (isScore == false) {
			if (myCode.Length==8) {
				message = "Hi guys! I'm addicted to Road Warrior, a thrilling new Free Game for Android by ValteRix! You must race against fearsome cars with deadly weapons to blow them up and get to the podium! Get it from http://market.android.com/details?id=com.valterix.roadwarrior and enter the code " + myCode + " so we'll both get " + GlobalVars.COINS_PER_FRIEND + " cash!";
			}
			else {
				message = "Hi guys! I'm addicted to Road Warrior, a thrilling new Free Game for Android by ValteRix! You must race against fearsome cars with deadly weapons to blow them up and get to the podium! Get it from http://market.android.com/details?id=com.valterix.roadwarrior !";
			}
		}
		else {
			message = "Hi guys! I'm addicted to Road Warrior, a thrilling new Free Game for Android by ValteRix! You must race against fearsome cars with deadly weapons to blow them up and get to the podium! Get it from http://market.android.com/details?id=com.valterix.roadwarrior! My current time record is " + time + "! Beat that!";
		}
		// Success, cancel and failure each unsubscribe all three handlers, so every post dialog
		// gets exactly one fresh set.
		RegisterFacebookPostCallbacks();
		FacebookAndroid.showPostMessageDialogWithOptions("http://games.example/game.php?id=7", 
             														 "Road Warrior", 
    		 														 "http://games.example/images/games/road_warrior/Icon.png",
		                                                  			 message); 
	}
	
	private static void RegisterFacebookPostCallbacks()
	{
		FacebookAndroidManager.dialogDidSucceedEvent += ShareFacebookAfterPostAndroid;
		FacebookAndroidManager.dialogWasCancelledEvent += ShareFacebookDidntCompletePost;
		FacebookAndroidManager.dialogDidFailEvent += ShareFacebookErrorPost;
	}
	
	private static void UnregisterFacebookPostCallbacks()
	{
		FacebookAndroidManager.dialogDidSucceedEvent -= ShareFacebookAfterPostAndroid;
		FacebookAndroidManager.dialogWasCancelledEvent -= ShareFacebookDidntCompletePost;
		FacebookAndroidManager.dialogDidFailEvent -= ShareFacebookErrorPost;
	}
	
	private static void ShareFacebookAfterPostAndroid(string query)
	{
		ShareFacebookAfterPost();
	}
		
	private static void ShareFacebookAfterPost()
	{
		UnregisterFacebookPostCallbacks();	
		// Set only on success, and nothing in this class clears it.
		posted = true;
	}
	
	private static void ShareFacebookDidntCompletePost()
	{
		UnregisterFacebookPostCallbacks();
	}
	
	private static void ShareFacebookErrorPost(string error)
	{
		UnregisterFacebookPostCallbacks();
	}
	
	public static void EnsureInitd()
	{
		if (!initd)
		{
			// initd takes the return value of init, so a failed init is tried again on the next
			// call.
			initd = FacebookAndroid.init(GetLikeButton.AppCode);
		}
	}
	
	public static void Login()
	{
		EnsureInitd();
		FacebookAndroid.showLoginDialog();
	}

	public static void Logout()
	{
		EnsureInitd();
		FacebookAndroid.logout();
	}

	/// <summary>
	/// Yields every frame until either sync auth callback answers. Callers read
	/// WasLoginSyncSuccessful after the coroutine ends.
	/// </summary>
	public static IEnumerator LoginSync()
	{
		syncLoginAnswered = false;
		syncLoginWorked = false;
		EnsureInitd();
		// The flags are reset first and the callbacks are subscribed before Login, so an earlier
		// answer cannot end this wait.
		RegisterFacebookLoginSyncCallbacks();
		Login();
		
		while (!syncLoginAnswered) {
			yield return null;
		}
	}

	private static void RegisterFacebookLoginSyncCallbacks()
	{
		FacebookAndroidManager.authDidSucceedEvent += LoginSyncSuccessCallback;
		FacebookAndroidManager.authDidFailEvent += LoginSyncFailCallback;
	}
	
	private static void UnregisterFacebookLoginSyncCallbacks()
	{
		FacebookAndroidManager.authDidSucceedEvent -= LoginSyncSuccessCallback;
		FacebookAndroidManager.authDidFailEvent -= LoginSyncFailCallback;
	}

	private static void LoginSyncSuccessCallback()
	{
		MonoBehaviour.print("LoginSyncSuccessCallback");
		UnregisterFacebookLoginSyncCallbacks();
		syncLoginAnswered = true;
		syncLoginWorked = true;
	}

	private static void LoginSyncFailCallback(string error)
	{
		MonoBehaviour.print("LoginSyncFailCallback " + error);
		UnregisterFacebookLoginSyncCallbacks();
		syncLoginAnswered = true;
		syncLoginWorked = false;
	}

	/// <summary>
	/// Meaningful only after LoginSync finishes; before any answer it is false.
	/// </summary>
	public static bool WasLoginSyncSuccessful()
	{
		return syncLoginWorked;
	}
}
