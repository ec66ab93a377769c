/*
 * Draws a grid of level buttons; a click sets the race level index and loads the matching build
 * scene.
 */
using UnityEngine;

public class TestLevelSelect : MonoBehaviour {
	
	
	public int buttonCount = 5;
	public int columnCount = 2;
	void OnGUI()
	{
		columnCount = Mathf.Max(1,columnCount);
		for (int i = 0; i < buttonCount; ++i)
		{
			// With two columns, Level 3 (i = 2) sits at column 0, row 1, and loads scene 4.
			int y = i / columnCount;
			int x = i % columnCount;
			if (GUI.Button(new Rect(20 + (x * 200), 20 + (y * 50) , 200,50), "Level " + (i+1) ))
			{
				RaceSettings raceSettings = GameObject.FindObjectOfType(typeof(RaceSettings)) as RaceSettings;
				if (raceSettings != null) {
					raceSettings.raceDefinition.levelIndex = i + 2;
					
				}
				Application.LoadLevel(i+2);
				
			}	
		}
	}
}
