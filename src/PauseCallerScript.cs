/*
 * Draws an on-screen button that spawns a new PauseScreen copy on every click.
 */
using UnityEngine;

public class pauseCallerScript : MonoBehaviour
{
	public GameObject PauseScreen;
		
	void Start () {

	
	}
	
	void Update () {
	
	
	}
	void  OnGUI ()
	{
		if (GUI.Button (new Rect (10,10,150,100), "I am a button")) {
			print ("You clicked the button!");
			Instantiate(PauseScreen);
		}
	}
}
