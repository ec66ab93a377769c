using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays takes in list order. Each finished take is removed, so takes[0] is always the next one.
/// </summary>
public class TakeController : MonoBehaviour
{
	public List<Take> takes;
	public string NextSceneToLoadWithLoadScreen = string.Empty;
	
	protected Take actualTake;

	private int tapCount = 0;
	
	// Use this for initialization
	protected void Start ()
	{
		// The list must hold at least one take.
		actualTake = takes[0];
		actualTake.gameObject.SetActiveRecursively(true);
	}
	
	// Update is called once per frame
	protected void Update ()
	{		
		bool back = (AndroidHardButtons.Back == AndroidHardButtons.ButtonState.JustPressed);
		
		// A touch, a back press or Fire1 all count. The first count changes scene, and ChangeScene
		// stops the controller, so the load is requested just once.
		if( (Input.touchCount > 0) || (back == true) || (Input.GetButton("Fire1"))) tapCount++;

		if(tapCount == 1)
		{
			ChangeScene();
		}

		actualTake.UpdateColors();
		actualTake.UpdateAudio();

		if(actualTake.Duration <= 0f)
		{
			actualTake.Stop();
			takes.Remove(actualTake);
			actualTake = (takes.Count >= 1) ? takes[0] : null;
			if(actualTake == null)
			{
				ChangeScene();
				Destroy(this);
			}
			else
			{
				actualTake.gameObject.SetActiveRecursively(true);
			}
			
		}
	}
	
	protected void ChangeScene()
	{
		enabled = false;
		Time.timeScale = 1f;
		LoadScreen.LoadUsingLoadingScreen(NextSceneToLoadWithLoadScreen);
	}
}
