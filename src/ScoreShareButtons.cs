/*
 * Share buttons for the result screen. Each plays the click sound at half volume, then shares the
 * current track's name and formatted best time through the Facebook, Twitter or email integration.
 */
using UnityEngine;

public class ScoreShareButtons : MonoBehaviour {
    public GameProgression progression;
    public AudioClip uibtn;
    public ResultGUI result;

    void doShareFacebook () {
        AudioSource.PlayClipAtPoint(uibtn, Vector3.zero, 0.5f);
        IntegrationFacebook.SendScore(progression.tracks[result.info.raceNumber].name, ResultGUI.FormatTime(result.levelBestTime));
    }

    void doShareTwitter () {
        AudioSource.PlayClipAtPoint(uibtn, Vector3.zero, 0.5f);
        // The Twitter flow is a coroutine that needs a MonoBehaviour to start its dialog, so this
        // component hosts it.
        StartCoroutine(IntegrationTwitter.OnShareScoreTwitterCoroutine(this, progression.tracks[result.info.raceNumber].name, ResultGUI.FormatTime(result.levelBestTime)));
    }

    void doShareEmail ()
    {
        AudioSource.PlayClipAtPoint (uibtn, Vector3.zero, 0.5f);
		IntegrationEmail.SendScore (progression.tracks[result.info.raceNumber].name, ResultGUI.FormatTime(result.levelBestTime));
    }
}
