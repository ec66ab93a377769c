/*
 * Switches the garage from car selection to stage selection and back, keyed on
 * garageGUI.garageState. Start caches the scroll list and the root GarageGUI that the click
 * handlers use. onClick acts only in CarSelection: it snaps to an owned car, runs the panel
 * transitions, fills the stage list on first use and plays a sound. onBackClick restores
 * CarSelection and reverses those transitions, and onMenuClick leaves through the loading screen.
 */
using UnityEngine;

public class GoButton : MonoBehaviour {
	
	private GarageGUI garageGUI;
	
	public GameObject stageList;
	public GameObject topList;
	public GameProgression gameProgression;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject backButton;
	private UIScrollList stageListComponent;
	public AudioClip selectSound;
	public AudioClip backSound;
	public CarInstantiator carInstantiator;
	
	public UIPanel Boss;
	
	public GameObject camera;
	
	public void Start() {
		CarOwnedData[] carsOwned = Serialization.LoadCarOwnedData();
		// The first child's renderer is hidden as soon as any saved car is owned; with no save
		// data it stays visible.
		if(carsOwned!=null) {
			for(int i = 0; i < carsOwned.Length; i++) {
				if(carsOwned[i].isCarOwned) {
					transform.GetChild(0).renderer.enabled = false;
					break;
				}
			}
		}
		stageListComponent = stageList.GetComponent<UIScrollList>();
		garageGUI = transform.root.GetComponent<GarageGUI>();
	}
	
	public void onClick() {
		// Clicks outside CarSelection are ignored, so repeated presses don't replay the
		// transitions.
		if(garageGUI.garageState != GarageState.CarSelection){
			return;
		}
		
		garageGUI.garageState = GarageState.StageSelection;
		
		int ind = garageGUI.currentCar;
		// Steps down from the current car to the nearest owned one: if car 3 is current and
		// unowned and car 2 is owned, ind becomes 2 and updateCar gets -1.
		while(!garageGUI.ownedParts[ind].isCarOwned){
			ind--;
		}
		if(ind != garageGUI.currentCar){
			garageGUI.updateCar(ind-garageGUI.currentCar);
		}
		
		
		
		backButton.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		stageList.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		topList.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		transform.parent.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		leftArrow.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		rightArrow.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		
				
		if(Boss != null)
			Boss.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		
		Woman.Instance.SendMessage("No");
		
		// The list is built only while it is empty, so returning to stage selection reuses the
		// buttons made before.
		if(stageListComponent.Count == 0) {
			generateStageList();
		}
		
		AudioSource.PlayClipAtPoint(selectSound, Vector3.zero, 0.25f);
		
		int count = ValteRixPlayerPrefs.GetInt("StartCountdown", 3);
		
		int bossCount = ValteRixPlayerPrefs.GetInt("DefeatedBossCount", 0);
		
		if(Boss != null) {
			camera.GetComponent<UIPanel>().StartTransition("Bring In Back");
		}
	}
	
	/// <summary>
	/// Builds one stage button per level from GameProgression, using the saved boss and race
	/// counts, the owned weapons and a bitmask of owned cars.
	/// </summary>
	private void generateStageList() {
			int defeatedBossCount = ValteRixPlayerPrefs.GetInt("DefeatedBossCount", 0);
			
			int racesWon = ValteRixPlayerPrefs.GetInt("RacesWon", 0);
			
			int ownedBitMask = 0;
			for(int i = 0; i < garageGUI.ownedParts.Length; i++)
			{
				if(garageGUI.ownedParts[i].isCarOwned)
				{
					// Car i sets bit i, with the index masked to 0–31, so owning cars 0 and 2
					// gives 5.
					ownedBitMask |= 1 << (i & 0x1f);
				}
			}
			
			RaceDefinition[] levels = gameProgression.GenerateLevels(defeatedBossCount, racesWon, garageGUI.ownedWeapons, ownedBitMask);

			for(int i = 0; i < levels.Length; i++){
				
				GameObject item = (GameObject)Instantiate(levels[i].buttonPrefab);
				
				stageListComponent.AddItem(item);
				UIButton uiButton = item.GetComponent<UIButton>();
				
				item.GetComponent<StageButton>().raceDefinition = levels[i];
				
				// Non-boss stages show their level name; a special rule below then overwrites that
				// text.
				if(levels[i].bossIndex == -1) {
					uiButton.Text = levels[i].name.ToUpper();
				}
				
				switch(levels[i].specialRule){
				case SpecialRule.FixedCar:
					uiButton.Text = carInstantiator.GetCar(levels[i].specialRuleIndex).description.ToUpper();
					break;
				case SpecialRule.FixedWeapon:
					uiButton.Text = carInstantiator.weapons[levels[i].specialRuleIndex].description.ToUpper();
					break;
				case SpecialRule.NoWeapon:
					uiButton.Text = "NO WEAPONS";
					break;
				case SpecialRule.WinnerTakesAll:
					uiButton.Text = "WINNER TAKES ALL";
					break;
				case SpecialRule.AllNitro:
					uiButton.Text = "ALL NITRO";
					break;
				case SpecialRule.BonusTrack:
					uiButton.Text = "HIGHSPEED HEIST";
					break;
				// Levels without a listed rule hide the SpecialRule child's renderer.
				default:
					item.transform.FindChild("SpecialRule").renderer.enabled = false;
					break;				
				}				
			}// for each level
	}

	
	/// <summary>
	/// Returns to car selection by reversing onClick's transitions, with the top list shown through
	/// garageGUI.
	/// </summary>
	private void onBackClick() {
		garageGUI.garageState = GarageState.CarSelection;
		if(Boss != null)
			Boss.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		
		backButton.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		stageList.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		garageGUI.ShowTopList();
		transform.parent.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		leftArrow.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		rightArrow.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		
		AudioSource.PlayClipAtPoint(backSound, Vector3.zero, 0.5f);
		
		
		// The camera panel is dismissed only while Woman is hidden.
		if(Woman.Instance.state == WomanState.Hidden){
			camera.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		}
	}
	
	private void onMenuClick() {
		LoadScreen.LoadUsingLoadingScreen("MainMenu");
	}
	
}
