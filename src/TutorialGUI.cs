/*
 * Plays the tutorial animations in order, moving the camera by delta for each one and waiting for
 * a click before going on. When all have played, it adds one to the saved watch count, sets the
 * in-run flag and loads GlobalVars.sceneToLoad.
 */
using UnityEngine;
using System.Collections;

public class TutorialGUI : MonoBehaviour
{
	public Animation[] tutorialAnimations;
	public Vector3 cameraStart = new Vector3(0, 0, -100);
	public Vector3 delta = new Vector3(30, 0, 0);
	
	IEnumerator Start()
	{
		// Starting one delta back means the first step lands exactly on cameraStart.
		Camera.main.transform.position = cameraStart - delta;
		
		foreach(Animation tutorialAnimation in tutorialAnimations)
		{
			Camera.main.transform.position += delta;
			
			tutorialAnimation.Play();
			
			while(true)
			{
				if (Input.GetMouseButtonDown(0))
					break;
				yield return 0;
			}
			// The extra frame stops the same click, which only registers in its own frame, from
			// also ending the next step.
			yield return 0;
			
			tutorialAnimation.Stop();
		}
		
		ValteRixPlayerPrefs.SetInt("WatchedTutorial", ValteRixPlayerPrefs.GetInt("WatchedTutorial", 0) + 1);
		ValteRixPlayerPrefs.Save();
		GlobalVars.watchedTutorialInThisRun = true;
		LoadScreen.LoadUsingLoadingScreen(GlobalVars.sceneToLoad);
	}
}
