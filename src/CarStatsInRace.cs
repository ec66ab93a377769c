/*
 * Counts per-race results for one car. AddKill counts a destroyed Normal target as a kill. Each of
 * the three money car types has its own counter and is also reported to MoneyTextGUI. Any other
 * type changes nothing.
 */
using UnityEngine;

public class CarStatsInRace : MonoBehaviour {
	public int moneyBoxCount;
	public int deathCount;
	public int killCount;
	public float time;
	public int flipCount;
	public int moneyCarSmallCount;
	public int moneyCarAverageCount;
	public int moneyCarBigCount;
	
	public void AddKill(DestructibleType type) {
		switch (type) {
		case DestructibleType.Normal:
			killCount++;
			break;
		case DestructibleType.MoneyCarSmall:
			MoneyTextGUI.MoneyCarDestroyed(MoneyTextGUI.MoneyCarType.Small);
			moneyCarSmallCount++;
			break;
		case DestructibleType.MoneyCarAverage:
			MoneyTextGUI.MoneyCarDestroyed(MoneyTextGUI.MoneyCarType.Medium);
			moneyCarAverageCount++;
			break;
		case DestructibleType.MoneyCarBig:
			MoneyTextGUI.MoneyCarDestroyed(MoneyTextGUI.MoneyCarType.Big);
			moneyCarBigCount++;
			break;
		}
	}
}
