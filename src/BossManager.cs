/*
 * Shows a boss popup by instantiating one of three BossPopupGUI prefabs and setting its text. At
 * scene start, Start reads a pending boss index from ValteRixPlayerPrefs and shows the matching
 * challenge message. It then deletes and saves that key so the message is shown only once.
 * LoadLevelWithBoss instead shows a pre-race taunt and hands the scene name to the popup to load.
 * Both methods map index 0 to Escalade, 1 to Wraith and 2 to Cobra, and any other index shows
 * nothing.
 */
using UnityEngine;

public class BossManager : MonoBehaviour
{
	private static BossManager _instance;

	/// <summary>
	/// On first access, finds the scene object named "BossManager" and caches its component for
	/// later calls.
	/// </summary>
	public static BossManager Instance { 
		get
		{ 
			if (_instance == null)
			{ 
				_instance = GameObject.Find ("BossManager").GetComponent<BossManager>();
			}
			return _instance; } 
	} 
	
	public BossPopupGUI Cobra;
	public BossPopupGUI Escalade;
	public BossPopupGUI Wraith;
	
	void Start ()
	{
		// The default of -1 means no popup is pending, so the switch matches nothing and only the
		// key cleanup runs.
		int toShow =  ValteRixPlayerPrefs.GetInt("BossToShow",-1);
	
		switch(toShow)
		{
		case 0:
			BossPopupGUI popupEsc = Instantiate(Escalade) as BossPopupGUI;
			popupEsc.MainText = "YOU THINK YOU'RE A BIG SHOT, HUH? YOU AIN'T GOT MY RESPECT! TALK TO ME ONLY AFTER WINNING 4 RACES IN 1st PLACE!";
			break;
		case 1:
			BossPopupGUI popupWra = Instantiate(Wraith) as BossPopupGUI;
			popupWra.MainText = "YOU'RE MAKING QUITE A NAME OUT THERE... WIN 6 RACES IN 1st PLACE AND PROVE YOU ARE UP TO THE CHALLENGE!";
			break;
		case 2:
			BossPopupGUI popupCob = Instantiate(Cobra) as BossPopupGUI;
			popupCob.MainText = "EVERYONE THINKS YOU ARE BECOMING THE BEST. I NEED TO SEE MYSELF, WIN 8 RACES IN 1st PLACE AND YOU GOT YOUR CHANCE.";
			break;
		}
		
		ValteRixPlayerPrefs.DeleteKey("BossToShow");
		
		ValteRixPlayerPrefs.Save();
	}
	
	public void LoadLevelWithBoss(int BossToShow, string SceneName)
	{
		switch(BossToShow)
		{
		case 0:
			BossPopupGUI popupEsc = Instantiate(Escalade) as BossPopupGUI;
			popupEsc.MainText = "GET READY! I'LL SEND YOU BACK TO DRIVING SCHOOL!";
			popupEsc.SceneNameToLoad = SceneName;
			break;
		case 1:
			BossPopupGUI popupWra = Instantiate(Wraith) as BossPopupGUI;
			popupWra.MainText = "YOUR FAIRY TALE ENDS TODAY! LET'S RACE!";
			popupWra.SceneNameToLoad = SceneName;
			break;
		case 2:
			BossPopupGUI popupCob = Instantiate(Cobra) as BossPopupGUI;
			popupCob.MainText = "YOU HAVE NO CHANCE. YOU JUST GOT THE UNIQUE OPPORTUNITY TO EAT MY DUST. ENJOY.";
			popupCob.SceneNameToLoad = SceneName;
			break;
		}
	}
}
