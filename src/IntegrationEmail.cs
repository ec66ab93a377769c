/*
 * Opens the device mail composer with an HTML message that shares either a time record or the
 * player's redemption code. Both send paths first check that mail can be sent, and show an alert
 * if it cannot. Each path joins its body lines with double line breaks, replaces a placeholder
 * token, and passes the subject and body to the mail plugin.
 */
using UnityEngine;

public class IntegrationEmail : MonoBehaviour {
	public const string URL_SCHEME = "roadwarrior://";
	public const string BANNER_PLAY_URL="http://games.example/Roadwarriorurl/RoadWarrior_Banner01.png";
	public const string BANNER_DOWNLOAD_URL="http://games.example/Roadwarriorurl/RoadWarrior_Banner02.png ";
	private const string EMAIL_SUBJECT = "Play RoadWarrior, a new FREE racing game for Android by ValteRix";
	/// <summary>
	/// The SCOREGOESHERE token in these lines is replaced by the time text when sending.
	/// </summary>
	private static string[] EMAIL_BODY = new string[] 
	{ 
		"<html><body>",
		"My current time record is SCOREGOESHERE! Beat that!", 
		"Road Warrior is a gun-on-wheels free game for Android! I'm completely addicted to it!",
		"In case you still don't have Road Warrior, just download it from the Android Market by clicking on the link below:",
		"<a href=\"http://market.android.com/details?id=com.valterix.roadwarrior\">Download here</a>",
		"For more info, just visit: <a href=\"http://games.example/game.php?id=7\">http://games.example/game.php?id=7</a>",
		"Cheers!",
		"</html></body>"
	};
	/// <summary>
	/// The same amount as in the code message in IntegrationFacebook.
	/// </summary>
	private static string CODE_SUBJECT = "Play RoadWarrior, a new FREE game by ValteRix, and get " + GlobalVars.COINS_PER_FRIEND + " coins";
	/// <summary>
	/// MYCODE in the first line is replaced by the stored redemption code.
	/// </summary>
	private static string[] CODE_BODY = new string[] 
	{ 
		"<html><body>I'm sending you " + GlobalVars.COINS_PER_FRIEND + " cash on Road Warrior as a head start! To claim the cash, redeem the code MYCODE in the game menu and let's rock n'roll.", 
		"<a href=\"roadwarrior://\"><img src=\"http://games.example/Roadwarriorurl/RoadWarrior_Banner01.png\"></a>",
		"Road Warrior is a gun-on-wheels free game for Android! I'm completely addicted to it! In case you still don't have Road Warrior, just download it from the Android Market by clicking on the image below:", 
		"<a href=\"http://market.android.com/details?id=com.valterix.roadwarrior\">Download here</a>",
		"For more info, just visit: <a href=\"http://games.example/game.php?id=7\">http://games.example/game.php?id=7</a>",
		"Cheers!",
		"</html></body>"
	};
	void Start () {
	}
	
	public static void SendScore(string levelName, string time)
	{
		// A result of 0 means mail is unavailable, so the user sees an alert and nothing is sent.
		if (Mail.CanSendMail()==0) {
			ShowMailDisabledAlert();
			return;
		}
		string emailBody = string.Join("<br><br>", EMAIL_BODY);

		emailBody = emailBody.Replace("SCOREGOESHERE", time.ToString());
		
		Mail.OpenMailHTML(EMAIL_SUBJECT, emailBody, string.Empty);
	}
	
	public static void SendCode()
	{
		if (Mail.CanSendMail()==0) {
			ShowMailDisabledAlert();
			return;
		}
		string myCode = ValteRixPlayerPrefs.GetString("my_redemption_code", string.Empty);
		// Only a stored code of exactly eight characters is sent. With no code, or a code of any
		// other length, the method returns without an alert.
		if (myCode.Length==8) {
			string emailBody = string.Join("<br><br>", CODE_BODY);
			emailBody = emailBody.Replace("MYCODE", myCode);
			Mail.OpenMailHTML(CODE_SUBJECT, emailBody, string.Empty);
		}
	}

	private static void ShowMailDisabledAlert()
	{
		AlertDialog.OpenAlert1("Email", "Your email is not configured.", "Ok", string.Empty);
	}
}
