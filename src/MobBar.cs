/*
 * Three button handlers, each of which logs a named event and then opens a page outside the game:
 * the more-games page, or the Facebook or Twitter page from GlobalVars.
 */
using UnityEngine;

public class MobBar : MonoBehaviour {

    void DoMoreGames() {
		FlurryPlugin.LogEvent ("MoreGames");
        MoreGames.Open("http://www.racestudio.example/pgam?id=roadwarrior");
    }

    void DoShareFacebook() {
		print ("facebook");
		FlurryPlugin.LogEvent ("ShareFacebook");
        WebBrowser.OpenBrowser(GlobalVars.FacebookPage);
    }

    void DoShareTwitter() {
		print ("twitter");
		FlurryPlugin.LogEvent ("ShareTwitter");
        WebBrowser.OpenBrowser(GlobalVars.TwitterPage);
    }    
}
