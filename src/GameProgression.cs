/*
 * Builds the races a player can choose and prepares race settings from them. Boss progress comes
 * from saved counts of defeated bosses and races won, plus a tutorial countdown, checked against
 * storyRaces, whose position doubles as the boss number. GenerateLevels makes five copies of
 * randomRaces entries, assigns each a track, and gives one or two of them a special rule through
 * ApplySpecialRule. SetupRace copies the player's car into RaceSettings and returns the track's
 * scene, which StartRace then loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-opponent setup held by a RaceDefinition; while useRandomAIConfig is set,
/// RaceDefinition.CalculateRandomParameters replaces startingAIProfile and clears the flag.
/// </summary>
[System.Serializable]
public class EnemyCarConfig
{
	public string name;
	public bool isBoss;
	public int randomConfigPerformanceOffset = 0;
	
	public bool useRandomCarConfig = true;
	public CarData fixedConfig;
	
	public bool useRandomAIConfig = true;
	public DriverProfile startingAIProfile;
	
	/// <summary>
	/// With both bounds at 0.7 by default, the random ability factor is always 0.7 unless the
	/// inspector changes it.
	/// </summary>
	public float randomStartingAIMinAbility = 0.7f;
	public float randomStartingAIMaxAbility = 0.7f;
	
	public float speedSimulationFactor= 1;
	public float targetOffsetStart = 0;
	public float targetOffsetEnd = 0;
}

/// <summary>
/// Links a track index, as stored in RaceDefinition.levelIndex, to its display name, scene and
/// button prefab.
/// </summary>
[System.Serializable]
public class TrackInfo
{
	public string name;
	public string sceneName;
	
	public GameObject buttonPrefab;
}


public class GameProgression : MonoBehaviour
{
	public bool ForceSpecialRule= false;
	public SpecialRule specialRuleForced = SpecialRule.None;
	public RaceDefinition[] storyRaces;
	public RaceDefinition[] randomRaces;
	public TrackInfo[] tracks;
	
	/// <summary>
	/// Returns the wins still needed for the next boss, never below 0. It returns -1 when the
	/// countdown is not 0, when nothing has been won or beaten yet, or when every boss is beaten.
	/// Example: 1 boss beaten, 3 wins, and storyRaces[1] requiring 6 gives 3.
	/// </summary>
	public int GetRacesNeededToNextBoss()
	{
		int bosses = ValteRixPlayerPrefs.GetInt ("DefeatedBossCount",0);
		int races = ValteRixPlayerPrefs.GetInt ("RacesWon",0);
		// StartCountdown defaults to 3, and only a stored 0 lets progression count.
		int tutorial = ValteRixPlayerPrefs.GetInt ("StartCountdown",3);
		if(tutorial == 0 && (races!=0 || bosses !=0))
		{
			if(bosses<GlobalVars.bossCount)
			{
				return Mathf.Max(0, storyRaces[bosses].racesWonRequired-races);
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Returns true once the countdown is 0 and the wins meet the next boss's requirement, and
	/// false once every boss is beaten.
	/// </summary>
	public bool IsBossRaceButtonAvaliable()
	{
		int bosses = ValteRixPlayerPrefs.GetInt ("DefeatedBossCount",0);
		int races = ValteRixPlayerPrefs.GetInt ("RacesWon",0);
		int tutorial = ValteRixPlayerPrefs.GetInt ("StartCountdown",3);
		
		if(bosses>=GlobalVars.bossCount) return false;
		
		if(tutorial == 0 && races >= storyRaces[bosses].racesWonRequired) return true;
		else return false;
	}
	
	/// <summary>
	/// Each story race gets its own position as its boss index and each random race gets -1, so
	/// every RaceDefinition can tell whether it is a boss race.
	/// </summary>
	private void GenerateBossIndexes()
	{
		for (int i=0;i<storyRaces.Length;i++)
			storyRaces[i].bossIndex = i;
		for (int i=0;i<randomRaces.Length;i++)
			randomRaces[i].bossIndex = -1;
	}
	
	/// <summary>
	/// Returns a fresh copy so that picking a track does not change the prefab; an index out of
	/// range returns null. A levelIndex of -1 means any track from 0 to 8.
	/// </summary>
	public RaceDefinition GetBossLevel(int index)
	{
		if (index < 0 || index >= storyRaces.Length) return null;
		
		RaceDefinition boss = Instantiate(storyRaces[index]) as RaceDefinition;
		
		if (boss.levelIndex == -1)
			boss.levelIndex = Random.Range(0,9);
		
		return boss;
	}
		
	public RaceDefinition[] GenerateLevels(int defeatedBossCount, int racesWon)
	{
		// This overload treats all four weapon bits and all eleven car bits as owned.
		return GenerateLevels(defeatedBossCount, racesWon,(1<<4)-1,(1<<11)-1); // (1<<4)-1 = all weapons // (1<<11)-1 = all cars
	}
	public RaceDefinition[] GenerateLevels(int defeatedBossCount, int racesWon, int weaponsOwned, int carsOwned)
	{
		GenerateBossIndexes();
		
		// startWithBoss is always false here, so firstIndex is 0 and all five slots come from
		// randomRaces.
		RaceDefinition[] returnValue = new RaceDefinition[5];
		bool startWithBoss = false;
		
		IntegrationNotifications.ScheduleSingleLocalNotification(defeatedBossCount,racesWon, storyRaces);
		
		int firstIndex = (startWithBoss) ? 1 : 0;
		
		int[] indexes = new int[5-firstIndex];
		for (int i = 0; i < indexes.Length; i++)
			indexes[i] = Random.Range(0, randomRaces.Length);
		
		// Forcing 0, 1 and 2 into the last three slots guarantees those randomRaces entries
		// appear, so at least three entries are needed. Slot i takes indexes[4-i] after an
		// ascending sort. For example, random draws 7 and 3 become {0,1,2,3,7}, giving races 7, 3,
		// 2, 1 and 0.
		indexes[indexes.Length-1] = 0;
		indexes[indexes.Length-2] = 1;
		indexes[indexes.Length-3] = 2;
		
		System.Array.Sort(indexes);
		int previousMap = -1;
		
		for (int i = firstIndex; i < 5; i++)
		{
			returnValue[i] = Instantiate(randomRaces[indexes[4-i]]) as RaceDefinition;
			
			if (returnValue[i].levelIndex == -1)
			{
				// Tracks form groups of three (index / 3). Tracks in the previous race's group are
				// excluded, as are tracks already used earlier in this list. For example, a
				// previous track of 4 removes 3, 4 and 5. If nothing is left, track 0 is used.
				List<int> usableMaps = new List<int>();
				for (int j = 0; j < 9; j++)
					usableMaps.Add(j);
				
				if(previousMap != -1)
				{
					for(int j=0;j<3;j++)
						usableMaps.Remove((previousMap*3)+j);
				}
				for (int j = firstIndex; j < i; j++)
					usableMaps.Remove(returnValue[j].levelIndex);
				
				if (usableMaps.Count > 0)
					returnValue[i].levelIndex = usableMaps[Random.Range(0, usableMaps.Count)];
				else
					returnValue[i].levelIndex = 0;
				previousMap = returnValue[i].levelIndex/3;
			}
			
			// tracks needs an entry for every level index in use, because the name and button are
			// read from it.
			returnValue[i].name = tracks[returnValue[i].levelIndex].name;
			returnValue[i].buttonPrefab = tracks[returnValue[i].levelIndex].buttonPrefab;
		}
		
		// Choose random level to have a special rule
		int randomPlace1 = Random.Range(firstIndex, 5);
		// Draws from 2 to 11, halved, give 1 to 5 with equal odds, so without forcing the first
		// rule is never None or Bonus Track.
		int randomIndex = Random.Range(2,12)/2;
		if (ForceSpecialRule)
		{
			switch (specialRuleForced)
			{
				case SpecialRule.None: 
					randomIndex = 0;  
					break; 
				case SpecialRule.WinnerTakesAll: 
					randomIndex = 1; break; 
				case SpecialRule.FixedWeapon: 
					randomIndex = 2; 
					break; 
				case SpecialRule.FixedCar: 
					randomIndex = 3; 
					break; 
				case SpecialRule.NoWeapon: 
					randomIndex = 4; 
					break; 
				case SpecialRule.AllNitro: 
					randomIndex = 5; 
					break; 
				case SpecialRule.BonusTrack: 
					randomIndex = 6; 
					break; 
			}
		}
		
		ApplySpecialRule(returnValue[randomPlace1], randomIndex, weaponsOwned, carsOwned);
		
		if (firstIndex == 0)
		{
			// Drawing from 0 to 3 and stepping past the first pick always gives a different slot;
			// for example, a first pick of 2 and a draw of 2 give 3.
			int randomPlace2 = Random.Range(0, 4);
			if (randomPlace2 >= randomPlace1) 
				randomPlace2++;
			
			// The draw from 0 to 11 steps past the first rule, giving 0 to 12. Values of 0 and
			// above 6 fall to the default case and mean no rule, so the second race often has
			// none.
			int randomIndex2 = Random.Range(0,12);
			if (randomIndex2 >= randomIndex)
				randomIndex2++;
			
			if (ForceSpecialRule)
			{
				switch (specialRuleForced)
				{
					case SpecialRule.None: randomIndex2 = 0; break;
					case SpecialRule.WinnerTakesAll: randomIndex2 = 1; break;
					case SpecialRule.FixedWeapon: randomIndex2 = 2; break;
					case SpecialRule.FixedCar: randomIndex2 = 3; break;
					case SpecialRule.NoWeapon: randomIndex2 = 4; break;
					case SpecialRule.AllNitro: randomIndex2 = 5; break;
					case SpecialRule.BonusTrack: randomIndex2 = 6; break;
				}
			}
			
			ApplySpecialRule(returnValue[randomPlace2], randomIndex2, weaponsOwned, carsOwned);
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Maps 1 to 6 onto a rule, and any other number sets None. Rules 2 and 3 pick a random owned
	/// item from a bit mask and store its bit position in specialRuleIndex. With an empty mask they
	/// only log an error and leave the rule unchanged.
	/// </summary>
	public void ApplySpecialRule(RaceDefinition raceDefinition, int specialRule, int weaponsOwned, int carsOwned)
	{
		switch (specialRule)
		{
			case 1:
				raceDefinition.specialRule = SpecialRule.WinnerTakesAll;
				break;
			
			case 2:
				if(weaponsOwned==0)
					{
						Debug.LogError("No weapons owned");
					}
				else
				{
					raceDefinition.specialRule = SpecialRule.FixedWeapon;
						//ACHA O INDEX CORRETO DA ARMA
					
					int count = 0;
					// Counts the owned weapons among the low four bits, then picks the n-th set
					// bit; for example, mask 1010 in binary has two, and a draw of 1 selects bit
					// 3.
					for(int i=0;i<4;i++)
						if((weaponsOwned&(1<<i))!=0) count++;
					
					int randomIndex = Random.Range(0, count);
					
					count = 0;
					for(int i=0;i<4;i++)
					{
						if((weaponsOwned&(1<<i))!=0) {
							if(count == randomIndex)
							{
								raceDefinition.specialRuleIndex = i;
								break;
							}
							count++;
						}
					}
				}
			break;
			
			case 3:
				if(carsOwned==0)
				{
					Debug.LogError("No cars owned");
				}
				else
				{
					raceDefinition.specialRule = SpecialRule.FixedCar;						
					int count = 0;
					// Only bits 0 to 7 of the car mask are considered here.
					for(int i=0;i<8;i++)
						if((carsOwned&(1<<i))!=0) count++;
					
					int randomIndex = Random.Range(0, count);
					
					count = 0;
					for(int i=0;i<8;i++)
					{
						if((carsOwned&(1<<i))!=0) {
							if(count == randomIndex)
							{
								raceDefinition.specialRuleIndex = i;
								break;
							}
							count++;
						}
					}
				}
			break;
			
			case 4:
				raceDefinition.specialRule = SpecialRule.NoWeapon;
			break;
			
			case 5:
				raceDefinition.specialRule = SpecialRule.AllNitro;
			break;
			case 6:
				raceDefinition.specialRule = SpecialRule.BonusTrack;
				// Bonus Track races only run on tracks 2, 3, 4, 5 or 8; a race on any other track
				// is moved to a random one of these, with its name and button updated to match.
				if ( !(raceDefinition.levelIndex == 2 ||	
					   raceDefinition.levelIndex == 3 ||
					   raceDefinition.levelIndex == 4 ||
					   raceDefinition.levelIndex == 5 ||
					   raceDefinition.levelIndex == 8))
				{
					int lvl = 0;
					switch (Random.Range(0,5))
					{
						case 0: lvl = 2; break;
						case 1: lvl = 3; break;
						case 2: lvl = 4; break;
						case 3: lvl = 5; break;
						case 4: lvl = 8; break;
					}
					
					raceDefinition.levelIndex = lvl;
					raceDefinition.name = tracks[lvl].name;
					raceDefinition.buttonPrefab = tracks[lvl].buttonPrefab;
				}
				break;
			default:
				raceDefinition.specialRule = SpecialRule.None;
				break;
				
		}
	}
	
	public void StartRaceWithCurrentSettings()
	{
		RaceSettings rs = RaceSettings.Instance;
		
		// Does nothing when no race has been chosen yet.
		if (rs.raceDefinition == null) return;
		
		LoadScreen.LoadUsingLoadingScreen(tracks[rs.raceDefinition.levelIndex].sceneName);
	}
	
	public string SetupRace(CarData playerCarData, RaceDefinition chosenRace)
	{
		// A mismatch with a fixed car or fixed weapon rule is only logged, and setup continues.
		if (chosenRace.specialRule == SpecialRule.FixedCar && playerCarData.carIndex != chosenRace.specialRuleIndex)
			Debug.LogError("Fixed Car Rule broken");
		if (chosenRace.specialRule == SpecialRule.FixedWeapon && playerCarData.weaponIndex != chosenRace.specialRuleIndex)
			Debug.LogError("Fixed Weapon Rule broken");
		
		RaceSettings rs = RaceSettings.Instance;
		
		rs.playerCar.name = "Player";
		// Only the fields listed below are carried into the CarData given to the player car.
		CarData cd = new CarData();
		cd.accessoriesMask= playerCarData.accessoriesMask;
		cd.armorUpgradeLevel = playerCarData.armorUpgradeLevel; 
		cd.boostUpgradeLevel = playerCarData.boostUpgradeLevel; 
		cd.carIndex = playerCarData.carIndex;
		cd.colorIndex = playerCarData.colorIndex;
		cd.decalIndex = playerCarData.decalIndex;
		cd.speedUpgradeLevel = playerCarData.speedUpgradeLevel;
		cd.stripIndex = playerCarData.stripIndex;
		cd.weaponIndex = playerCarData.weaponIndex;
		cd.weaponLevel = playerCarData.weaponLevel;
		cd.wheelIndex= playerCarData.wheelIndex;		
		
		rs.playerCar.carData = cd;
		
		rs.SetRaceDefinition(chosenRace);
		
		return tracks[chosenRace.levelIndex].sceneName;
	}
	
	public void StartRace(CarData playerCarData, RaceDefinition chosenRace)
	{
		string sceneToLoad = SetupRace(playerCarData, chosenRace);
		
		LoadScreen.LoadUsingLoadingScreen(sceneToLoad);
	}
	
    /// <summary>
    /// Returns seven bonus car type codes for bonus level 1 to 3, shuffled. Higher levels hold more
    /// 2s (aggressive) and fewer 1s. Any other level logs an error and returns seven zeros.
    /// </summary>
    public static int[] CreateBonusCarTypeList(int level)
	{
		int[] list = new int[7];
		
        switch (level)
        {
            case 1: 
                list[0] = 0; // Nitro
                list[1] = 1; // Armor
                list[2] = 1; 
                list[3] = 1; 
                list[4] = 1; 
                list[5] = 1; 
                list[6] = 2; // Aggressive
                break;
            case 2: 
                list[0] = 0; // Nitro
                list[1] = 1; // Armor
                list[2] = 1; 
                list[3] = 1; 
                list[4] = 1; 
                list[5] = 2; // Aggressive
                list[6] = 2; 
                break;
            case 3: 
                list[0] = 0; // Nitro
                list[1] = 0; 
                list[2] = 1; // Armor
                list[3] = 1; 
                list[4] = 2; // Aggressive
                list[5] = 2; 
                list[6] = 2; 
                break;
            default:
				Debug.LogError("Invalid Level for Bonus Track");
                break;	
        }

        RandomizeIntArray(list);
		return list;
	}
    
	/// <summary>
	/// Shuffles in place: each position i swaps with a random position from i to the end (the upper
	/// bound is excluded), so every order is equally likely.
	/// </summary>
	private static void RandomizeIntArray(int[] list)
	{
		int size = list.Length;
		for (int i = 0; i + 1 < size; i++)
		{
			int j = Random.Range(i, size);
			if (j != i)
			{
				int tmp = list[j];
				list[j] = list[i];
				list[i] = tmp;
			}
		}
	}
}
