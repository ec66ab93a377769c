/*
 * Stores the car selection and ownership arrays through ValteRixPlayerPrefs as flat integer keys:
 * one count key, plus one key per field built from a prefix, the array index and the field name,
 * such as "CarData0colorIndex". Load creates as many records as the count key gives and reads
 * every field under the same names that Save writes, so the two methods must keep their key
 * strings identical.
 */
using UnityEngine;

static public class Serialization {

	//Car Selection
	static public CarData[] LoadCarData()
	{
		// When no count key has been saved yet, callers get an empty array rather than null.
		if (!ValteRixPlayerPrefs.HasKey("CarDataCount")) return new CarData[0];
		int count = ValteRixPlayerPrefs.GetInt("CarDataCount");
		// A stored count of 3 yields records 0, 1 and 2, read from keys prefixed CarData0,
		// CarData1 and CarData2.
		CarData[] cd = new CarData[count];
		
		for (int i = 0; i < cd.Length; ++i)
		{
			cd[i] = new CarData();
			cd[i].carIndex = 		ValteRixPlayerPrefs.GetInt("CarData" + i + "carIndex");
			cd[i].colorIndex = 		ValteRixPlayerPrefs.GetInt("CarData" + i + "colorIndex");
			cd[i].stripIndex =		ValteRixPlayerPrefs.GetInt("CarData" + i + "stripIndex");
			cd[i].decalIndex = 		ValteRixPlayerPrefs.GetInt("CarData" + i + "decalIndex");
			cd[i].accessoriesMask = ValteRixPlayerPrefs.GetInt("CarData" + i + "accessoriesMask");
			
			cd[i].speedUpgradeLevel = ValteRixPlayerPrefs.GetInt("CarData" + i + "speedUpgradeLevel");
			cd[i].boostUpgradeLevel = ValteRixPlayerPrefs.GetInt("CarData" + i + "boostUpgradeLevel");
			cd[i].armorUpgradeLevel = ValteRixPlayerPrefs.GetInt("CarData" + i + "armorUpgradeLevel");
			
			cd[i].wheelIndex = 		ValteRixPlayerPrefs.GetInt("CarData" + i + "wheelIndex");
			
			cd[i].weaponIndex = 	ValteRixPlayerPrefs.GetInt("CarData" + i + "weaponIndex");
			cd[i].weaponLevel = 	ValteRixPlayerPrefs.GetInt("CarData" + i + "weaponLevel");
			
		}
		return cd;
	}
	
	
	static public void SaveCarData(CarData[] cd)
	{
		// A null or empty array is refused with an error log and nothing is written, so the stored
		// data stays as it was.
		if (cd == null)
		{
			Debug.LogError("Nothing Saved");
			return;
		}
		if (cd.Length == 0)
		{
			Debug.LogError("Nothing Saved");
			return;
		}
		// The count is overwritten on every save: if fewer cars are saved than before, the keys
		// for higher indices remain stored, but Load no longer reads them.
		ValteRixPlayerPrefs.SetInt("CarDataCount", cd.Length);
		for (int i= 0; i < cd.Length; ++i)
		{
			ValteRixPlayerPrefs.SetInt("CarData" + i + "carIndex", 			cd[i].carIndex);
			ValteRixPlayerPrefs.SetInt("CarData" + i + "colorIndex", 			cd[i].colorIndex);
			ValteRixPlayerPrefs.SetInt("CarData" + i + "stripIndex", 			cd[i].stripIndex);
			ValteRixPlayerPrefs.SetInt("CarData" + i + "decalIndex", 			cd[i].decalIndex);
			ValteRixPlayerPrefs.SetInt("CarData" + i + "accessoriesMask", 	cd[i].accessoriesMask);
			
			ValteRixPlayerPrefs.SetInt("CarData" + i + "speedUpgradeLevel", 	cd[i].speedUpgradeLevel);
			ValteRixPlayerPrefs.SetInt("CarData" + i + "boostUpgradeLevel", 	cd[i].boostUpgradeLevel);
			ValteRixPlayerPrefs.SetInt("CarData" + i + "armorUpgradeLevel", 	cd[i].armorUpgradeLevel);
			
			ValteRixPlayerPrefs.SetInt("CarData" + i + "wheelIndex", 			cd[i].wheelIndex );
			
			ValteRixPlayerPrefs.SetInt("CarData" + i + "weaponIndex", 		cd[i].weaponIndex);
			ValteRixPlayerPrefs.SetInt("CarData" + i + "weaponLevel", 		cd[i].weaponLevel );
			
		}
	}


	static public CarOwnedData[] LoadCarOwnedData()
	{
		// Uses the same empty-array fallback and count-driven loop as LoadCarData, under the
		// CarOwnedData prefix.
		if (!ValteRixPlayerPrefs.HasKey("CarOwnedDataCount")) return new CarOwnedData[0];
		int count = ValteRixPlayerPrefs.GetInt("CarOwnedDataCount");
		CarOwnedData[] cd = new CarOwnedData[count];
		
		for (int i = 0; i < cd.Length; ++i)
		{
			cd[i] = new CarOwnedData();
			// Any stored value other than 1 reads back as not owned.
			cd[i].isCarOwned = 		ValteRixPlayerPrefs.GetInt("CarOwnedData" + i + "isCarOwned") == 1;
			cd[i].decalsMask = 		ValteRixPlayerPrefs.GetInt("CarOwnedData" + i + "decalsMask");
			cd[i].stripsMask =		ValteRixPlayerPrefs.GetInt("CarOwnedData" + i + "stripsMask");
			cd[i].accessoriesMask=	ValteRixPlayerPrefs.GetInt("CarOwnedData" + i + "accessoriesMask");
			cd[i].colorsMask = 		ValteRixPlayerPrefs.GetInt("CarOwnedData" + i + "colorsMask");
		}
		return cd;
	}
	
	
	static public void SaveCarOwnedData(CarOwnedData[] cd)
	{
		if (cd == null)
		{
			Debug.LogError("Nothing Saved");
			return;
		}
		if (cd.Length == 0)
		{
			Debug.LogError("Nothing Saved");
			return;
		}
		ValteRixPlayerPrefs.SetInt("CarOwnedDataCount", cd.Length);
		for (int i= 0; i < cd.Length; ++i)
		{
			// The bool is stored as 1 or 0 so it can be written with SetInt and pass the == 1 test
			// in LoadCarOwnedData.
			ValteRixPlayerPrefs.SetInt("CarOwnedData" + i + "isCarOwned", 			cd[i].isCarOwned?1:0);
			ValteRixPlayerPrefs.SetInt("CarOwnedData" + i + "decalsMask", 			cd[i].decalsMask);
			ValteRixPlayerPrefs.SetInt("CarOwnedData" + i + "stripsMask", 			cd[i].stripsMask);
			ValteRixPlayerPrefs.SetInt("CarOwnedData" + i + "accessoriesMask", 		cd[i].accessoriesMask);
			ValteRixPlayerPrefs.SetInt("CarOwnedData" + i + "colorsMask", 			cd[i].colorsMask);
		}
	}

}
