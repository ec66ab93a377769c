/*
 * A cutscene controller. At start it also activates takes flagged StartFromBegining. It changes
 * scene when the app pauses. While the take list holds exactly nine entries, it runs time four
 * times faster until the current take has 3 or less left.
 */
using UnityEngine;

public class TakeControllerCutScene1 : TakeController {
	public GameObject cameraToDisable;
	// Use this for initialization
	void Start () {
		base.Start();
		
		foreach(Take take in takes)
		{
			if(take.StartFromBegining)
			{
				take.gameObject.SetActiveRecursively(true);
				// The camera is turned off if any take starts from the beginning.
				cameraToDisable.active = false;
			}
		}
	}
	
	private void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			ChangeScene();	
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(takes.Count == 9)
		{
			if (actualTake.Duration > 3)
			{
				// Duration falls by the scaled time step, so at 4x it drains four times faster.
				Time.timeScale = 4.0f;
			}
			else
			{
				Time.timeScale = 1;
			}
		}
		
		base.Update();
	}
}
