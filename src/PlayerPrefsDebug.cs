/*
 * Copies saved ValteRixPlayerPrefs values into public fields shown in the inspector and reads
 * every key again on each Update. Start destroys the object's own GameObject.
 */
using UnityEngine;

public class PlayerPrefsDebug : MonoBehaviour {
	
	/// <summary>
	/// The array lengths set how many numbered keys are read; eleven entries means BoostLevel0
	/// through BoostLevel10.
	/// </summary>
	public int[] BoostLevel = new int[11];
	public int BossToShow;
	public int CurrentCar;
	public int CurrentWeapon;
	public int DefeatedBossCount;
	public int EarlyAdopter;
	public int EscaladeShown ;
	public int HasRated ;
	public int[] HealthLevel = new int[11];
	public int InputConfig ;
	/// <summary>
	/// Eight entries are read from keys LevelBestTime0 to LevelBestTime7.
	/// </summary>
	public int[] LevelBestTime = new int[8];
	public int Money ;
	public int OwnedParts ;
	public int OwnedWeapons;
	public int RacesWon;
	public int ResultScreenShown ;
	public int[] SpeedLevel = new int[11];
	public int UsedParts ;
	public int Version ;
	public int[] WeaponLevel = new int[11];
	// Use this for initialization
	void Start () {
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// Each key name is the prefix with the index appended, so i = 3 reads "BoostLevel3"; the
		// same pattern fills HealthLevel, SpeedLevel and WeaponLevel.
		for (int i = 0; i< BoostLevel.Length; i++) BoostLevel[i] = 	ValteRixPlayerPrefs.GetInt("BoostLevel"+i);
		BossToShow = 			ValteRixPlayerPrefs.GetInt("BossToShow");
		CurrentCar = 			ValteRixPlayerPrefs.GetInt("CurrentCar");
		CurrentWeapon = 		ValteRixPlayerPrefs.GetInt("CurrentWeapon");
		DefeatedBossCount = 	ValteRixPlayerPrefs.GetInt("DefeatedBossCount");
		EarlyAdopter = 			ValteRixPlayerPrefs.GetInt("EarlyAdopter");
		EscaladeShown = 		ValteRixPlayerPrefs.GetInt("EscaladeShown");
		HasRated = 				ValteRixPlayerPrefs.GetInt("HasRated");
		for (int i = 0; i< HealthLevel.Length; i++) HealthLevel[i] = 	ValteRixPlayerPrefs.GetInt("HealthLevel"+i);
		InputConfig = 			ValteRixPlayerPrefs.GetInt("InputConfig");
		for (int i = 0; i< LevelBestTime.Length; i++) LevelBestTime[i] = 	ValteRixPlayerPrefs.GetInt("LevelBestTime"+i);
		// Only Money passes a default, GlobalVars.initialMoney, the same one used where friend
		// coins are added; the other reads pass none.
		Money = 				ValteRixPlayerPrefs.GetInt("Money", GlobalVars.initialMoney);		
		OwnedParts = 			ValteRixPlayerPrefs.GetInt("OwnedParts");
		OwnedWeapons = 			ValteRixPlayerPrefs.GetInt("OwnedWeapons");
		RacesWon = 				ValteRixPlayerPrefs.GetInt("RacesWon");
		ResultScreenShown = 	ValteRixPlayerPrefs.GetInt("ResultScreenShown");
		for (int i = 0; i< SpeedLevel.Length; i++) SpeedLevel[i] = 	ValteRixPlayerPrefs.GetInt("SpeedLevel"+i);
		UsedParts = 			ValteRixPlayerPrefs.GetInt("UsedParts");
		Version = 				ValteRixPlayerPrefs.GetInt("Version");
		for (int i = 0; i< WeaponLevel.Length; i++) WeaponLevel[i] = 	ValteRixPlayerPrefs.GetInt("WeaponLevel"+i);
	
	}
}
