/*
 * Lays out up to four promotional buttons in a row centred on the parent, and re-spaces them
 * whenever the set of active buttons changes. Start fills the fixed button array and hides both
 * app-circle buttons before the first layout. Update hides the like button once the saved like
 * flag is 1.
 */
using UnityEngine;

public class FreeStuffButtons : MonoBehaviour
{
	public GameObject facebookLikeButton;
	public GameObject tapjoyButton;
	public GameObject appCircleButton;
	public GameObject appCircleDisabledButton;
	public float spacing;
	
	private bool dirtyPositions;
	
	private GameObject[] buttons;
	
	private bool video;
	
	// Use this for initialization
	void Start()
	{

		buttons = new GameObject[4];
		buttons[0] = tapjoyButton;
		buttons[1] = facebookLikeButton;
		buttons[2] = appCircleButton;
		buttons[3] = appCircleDisabledButton;
		appCircleButton.SetActiveRecursively(false);
		appCircleDisabledButton.SetActiveRecursively(false);
		dirtyPositions = true;
		Update();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (facebookLikeButton.active && ValteRixPlayerPrefs.GetInt("fb_like_liked_already") == 1)
		{
			facebookLikeButton.SetActiveRecursively(false);
			dirtyPositions = true;
		}
		
		if (dirtyPositions)
		{
			GameObject[] activeButtons = new GameObject[4];
			int nActiveButtons = 0;
			for (int i = 0; i < 4; i++)
			{
				if (buttons[i].active)
					activeButtons[nActiveButtons++] = buttons[i];
			}
			
			for (int i = 0; i < nActiveButtons; i++)
			{
				// Offsets are centred on zero: three active buttons sit at -1, 0 and 1 times
				// spacing, and two sit at -0.5 and 0.5.
				activeButtons[i].transform.localPosition = new Vector3((i-(nActiveButtons-1)/2.0f) * spacing, 0, 0);
			}
			
			dirtyPositions = false;
		}
	}
}
