/*
 * Counts result screens in saved preferences and, once more than five have been shown without a
 * rating, asks a first-place finisher to rate the game. The dialog's button name comes back
 * through AlertBtnClicked, which either opens the store review page and records the rating or
 * restarts the count.
 */
using UnityEngine;

public class Rating : MonoBehaviour {
    int position;
    void Start () {
		if ( !ValteRixPlayerPrefs.HasKey("HasRated") ) {
			ValteRixPlayerPrefs.SetInt("HasRated",0);
		}
		if ( !ValteRixPlayerPrefs.HasKey("ResultScreenShown") ) {
			ValteRixPlayerPrefs.SetInt("ResultScreenShown",0);
		}
		int screensShown = ValteRixPlayerPrefs.GetInt("ResultScreenShown")+1;
		int hasRated = ValteRixPlayerPrefs.GetInt("HasRated");
		// If the player did not finish first, the count keeps growing past five, so the prompt
		// waits for the next win. A missing ResultInfo leaves position at 0, which never prompts.
		if ( screensShown > 5 && hasRated == 0) {
            ResultInfo info = FindObjectOfType(typeof(ResultInfo)) as ResultInfo;
            if (info != null)
            {
                position = info.racePosition;
            }
            if (position == 1)
            {
                screensShown = 0;
                AlertDialog.OpenAlert2("That was a hell of a ride!", "Excellent race warrior! Keep the gun warm and the engine on! Enjoying all the shooting and racing? Please give us 5 stars for free updates!", "Yeah!", "No, thanks", this.name);
            }
        }
		ValteRixPlayerPrefs.SetInt("ResultScreenShown",screensShown);
	}
	void AlertBtnClicked (string btnName)
	{
		if (btnName == "Yeah!") {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL ("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_STORE_ID");
			}
			if (Application.platform == RuntimePlatform.Android) {
				Application.OpenURL ("market://details?id=YOUR_PACKAGE_NAME");
			}
			ValteRixPlayerPrefs.SetInt ("HasRated", 1);
		} else if (btnName == "No, thanks") {
			ValteRixPlayerPrefs.SetInt ("ResultScreenShown", 0);
		}
	}
}
