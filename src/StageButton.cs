/*
 * Handles a stage-select button. onClick builds the car data for the race from the stage's special
 * rule and hands it to gameProgression. It stores the returned scene and then either passes
 * loading to BossManager or marks whether the tutorial should show. It then dismisses the garage
 * panels and, for non-boss stages, loads the scene a second later. Start lays out one difficulty
 * icon per level.
 */
using UnityEngine;

public class StageButton : MonoBehaviour 
{
	public GameProgression gameProgression;
	public GameObject difficultyIcon;
	public float difficultyIconSpacing = 0.13f;
	public BossPopupGUI bossToShow;
	public GameObject specialRule;
	
	[HideInInspector]
	public RaceDefinition raceDefinition;
	
	protected void onClick()
	{
		GarageGUI garageGUI = transform.root.GetComponent<GarageGUI>();
		
		CarData usedCar;
		if(raceDefinition.specialRule == SpecialRule.FixedCar)
		{
			// FixedCar writes the weapon into the shared usedParts entry for that car. FixedWeapon
			// and NoWeapon change a Clone, so the garage's stored car keeps its own weapon.
			usedCar = garageGUI.usedParts[raceDefinition.specialRuleIndex];
			usedCar.weaponIndex = garageGUI.usedWeaponIndex;
			usedCar.weaponLevel = garageGUI.usedWeaponLevel;
		}
		else if(raceDefinition.specialRule == SpecialRule.FixedWeapon)
		{
			usedCar = garageGUI.usedParts[garageGUI.currentCar].Clone();
			usedCar.weaponIndex = raceDefinition.specialRuleIndex;
			usedCar.weaponLevel = ValteRixPlayerPrefs.GetInt("WeaponLevel" + usedCar.weaponIndex);
		}
		else if(raceDefinition.specialRule == SpecialRule.NoWeapon)
		{
			usedCar = garageGUI.usedParts[garageGUI.currentCar].Clone();
			usedCar.weaponIndex = -2;
			usedCar.weaponLevel = 0;
		}
		else
		{
			usedCar = garageGUI.usedParts[garageGUI.currentCar];
			usedCar.weaponIndex = garageGUI.usedWeaponIndex;
			usedCar.weaponLevel = garageGUI.usedWeaponLevel;
		}
		
		string levelToLoad = gameProgression.SetupRace(usedCar, raceDefinition);
		GlobalVars.sceneToLoad = levelToLoad;
		
        // Boss stages leave loading to BossManager and do not schedule StartGame, and they leave
        // showTutorial unchanged.
        if (raceDefinition.bossIndex != -1)
        {
			BossManager.Instance.LoadLevelWithBoss(raceDefinition.bossIndex, levelToLoad);
		}
		else if(ValteRixPlayerPrefs.GetInt("WatchedTutorial", 0) < 3 && !GlobalVars.watchedTutorialInThisRun)
        {
			GlobalVars.showTutorial = true;
		}
		else
		{
			GlobalVars.showTutorial = false;
		}
		
		GameObject.Find("StageList").GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		GameObject.Find("ConsumableList").GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		GameObject go = GameObject.Find("BossUIOffset");
		if(go != null)
		{
			go.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		}
		
		garageGUI.DismissCar();
		
		if(raceDefinition.bossIndex == -1)
		{
			// StartGame runs one second after the dismiss transitions have been started.
			Invoke("StartGame", 1.0f);
		}
	}
	
	private void StartGame()
	{
        if (GlobalVars.showTutorial)
        {
            LoadScreen.LoadUsingLoadingScreen("Tutorial");
        }
        else
        {
            LoadScreen.LoadUsingLoadingScreen(GlobalVars.sceneToLoad);
        }
    }
    
    void Start()
    {
        // The loop starts at 1 because the original icon counts as the first. Level 3 adds copies
        // offset by 0.13 and 0.26 in x, each slightly deeper in z.
        for(int i = 1; i < raceDefinition.difficultyLevel; i++)
        {
            GameObject go = (GameObject)GameObject.Instantiate(difficultyIcon);
            go.transform.parent = this.transform;
            go.transform.localPosition = difficultyIcon.transform.localPosition;
            go.transform.Translate(difficultyIconSpacing * i, 0, 0.001f * i);
        }
    }
}
