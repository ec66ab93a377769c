/*
 * After a race, picks one random item the player could still buy and shows its suggestion button.
 * Start does nothing in the scene named "Result". Elsewhere it hides every button, then gathers
 * candidate names from the current car's upgrade levels, the owned-weapons mask and the saved
 * owned-car list. It stores one pick in GlobalVars.suggestion and turns on the matching button by
 * parsing that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultSugestionManager : MonoBehaviour
{
	List<string> buyableElements = new List<string>();
	
	SinglePlayerRaceControl sprc;
	CarOwnedData [] ownedParts;
	CarData currentCarData;
	public CarInstantiator carInstantiator;
	public List<GameObject> buttonCars;
	public List<GameObject> buttonUpgradeCars;
	public List<GameObject> buttonWeapon;
	
		// Use this for initialization
	void Start ()
	{
		if (Application.loadedLevelName == "Result") return;
		
		foreach(GameObject g in buttonCars)
			g.SetActiveRecursively(false);
		foreach(GameObject g in buttonUpgradeCars)
			g.SetActiveRecursively(false);
		foreach(GameObject g in buttonWeapon)
			g.SetActiveRecursively(false);
		
		sprc = SinglePlayerRaceControl.instance;
		currentCarData = sprc.raceSettings.playerCar.carData;
		
		ownedParts = Serialization.LoadCarOwnedData();
		//Check owned weapons!
		CarInstantiatorData instanceData = carInstantiator.cars[currentCarData.carIndex];
		// An upgrade stays on offer until its level reaches the last table entry; for example, a
		// speed table of 5 entries stops being suggested at level 4.
		if (currentCarData.weaponLevel!=carInstantiator.weaponUpgradesCount)
		{
			buyableElements.Add ("Weapon");
		}
		
		if (currentCarData.speedUpgradeLevel+1 != instanceData.speedUpgradeTable.Length)
		{
			buyableElements.Add ("Speed");
		}
		
		if (currentCarData.boostUpgradeLevel+1 != instanceData.boostUpgradeTable.Length)
		{
			buyableElements.Add ("Boost");
		}
		
		if (currentCarData.armorUpgradeLevel+1 != instanceData.armorUpgradeTable.Length)
		{
			buyableElements.Add ("Armor");
		}
		
		// The default of 1 is the value used when nothing is saved; weapons 1 to 3 are suggested
		// while getMaskIndex reports them as not owned.
		int ownedWeapons = ValteRixPlayerPrefs.GetInt("OwnedWeapons",1);
		
		if(!CarOwnedData.getMaskIndex(ownedWeapons,1))
			buyableElements.Add ("Weapon 1");
		if(!CarOwnedData.getMaskIndex(ownedWeapons,2))
			buyableElements.Add ("Weapon 2");
		if(!CarOwnedData.getMaskIndex(ownedWeapons,3))
			buyableElements.Add ("Weapon 3");
		
		if (ownedParts != null && ownedParts.Length >= 0)
		{
			// The last four owned-car entries (the bosses and the social car) are never suggested,
			// nor car 0, the starter: "Car i" picks buttonCars[i-1], so cars 1 on have buttons.
			for (int i = 1; i < ownedParts.Length-4; i++)
			{
				if (!ownedParts[i].isCarOwned) buyableElements.Add("Car " + i);
			}
		}
		if (buyableElements.Count!=0)
		{
			// Random.Range(int,int) excludes its upper bound, so every entry can be picked.
			GlobalVars.suggestion = buyableElements[Mathf.FloorToInt(Random.Range(0,buyableElements.Count))];
			
			// One-word names ("Weapon", "Speed", "Boost", "Armor") match the upgrade button whose
			// name ends with that word. Two-word names index buttonCars or buttonWeapon by their
			// number minus one, so "Weapon 2" shows buttonWeapon[1].
			string[] suggestionWords = GlobalVars.suggestion.Split(' ');
			
			if (suggestionWords.Length == 1)
			{
				foreach(GameObject g in buttonUpgradeCars)
				{
					if (g.name.EndsWith(suggestionWords[0]))
					{
						g.SetActiveRecursively(true);
						break;
					}
				}
			} 
			else if (suggestionWords[0] == "Car")
			{
				buttonCars[int.Parse(suggestionWords[1])-1].SetActiveRecursively(true);
			} 
			else if (suggestionWords[0] == "Weapon")
			{
				buttonWeapon[int.Parse(suggestionWords[1])-1].SetActiveRecursively(true);
			}
		}
	}
}
