/*
 * Draws a column of debug buttons with Unity's immediate-mode GUI, laid out for a 480x320
 * reference screen and scaled to the real one. Each action reloads the current level: wiping all
 * prefs, marking garage cars as owned and saving them, or just reloading.
 */
using UnityEngine;

public class ResetPlayerPrefsButton : MonoBehaviour {

	void OnGUI()
	{
			int buttonY = 40;
			int buttonHeight = 20;

			// buttonY grows before each use, so the first button sits at reference y 60 and each
			// later one 20 lower. On a 960x640 screen the first is drawn at x 360, y 120, sized
			// 260 by 40.
			if(GUI.Button(new Rect(180*Screen.width/480 , (buttonY = buttonY+buttonHeight)*Screen.height/320 ,130*Screen.width/480,20*Screen.height/320), "Reset Game") )
			{
				ValteRixPlayerPrefs.DeleteAll();
				Application.LoadLevel(Application.loadedLevel);
				
			}	
			if(GUI.Button(new Rect(180*Screen.width/480 , (buttonY = buttonY+buttonHeight)*Screen.height/320 ,130*Screen.width/480,20*Screen.height/320), "Unlock Bosses") )
			{
			
				GarageGUI garage = (GarageGUI) GameObject.FindObjectOfType(typeof(GarageGUI));
				
				// The indices refer to entries in the GarageGUI found in the scene, and
				// SaveOwnedData stores the change before the reload.
				garage.ownedParts[8].isCarOwned = true;
				garage.ownedParts[9].isCarOwned = true;
				garage.ownedParts[10].isCarOwned = true;
				
				garage.SaveOwnedData();				
				Application.LoadLevel(Application.loadedLevel);
				
			}
	
			if(GUI.Button(new Rect(180*Screen.width/480 , (buttonY = buttonY+buttonHeight)*Screen.height/320 ,130*Screen.width/480,20*Screen.height/320), "Reload Level") )
			{

				Application.LoadLevel(Application.loadedLevel);
				
			}	
		
			if(GUI.Button(new Rect(180*Screen.width/480 , (buttonY = buttonY+buttonHeight)*Screen.height/320 ,130*Screen.width/480,20*Screen.height/320), "Unlock welrolin car") )
			{
			
				GarageGUI garage = (GarageGUI) GameObject.FindObjectOfType(typeof(GarageGUI));
				
				garage.ownedParts[11].isCarOwned = true;
				
				garage.SaveOwnedData();				
				Application.LoadLevel(Application.loadedLevel);

			}
			
		
		
	}
}
