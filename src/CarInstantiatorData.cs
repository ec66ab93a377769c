/*
 * Serializable definition of one car: prefabs, colours, base score, per-level stat tables, and the
 * score range that CalculatePerformanceLimits fills in.
 */
using UnityEngine;

[System.Serializable]
public class CarInstantiatorData {

	public string description;
	public GameObject emptyCar;
	public GameObject fullCar;
	public Color[] colors;
	public int initialColor;
	public int basePerformanceIndex;

	public int initialSpeedLevel;
	public SpeedUpgradeEntry[] speedUpgradeTable;
	
	public int initialBoostLevel;
	public BoostUpgradeEntry[] boostUpgradeTable;

	public int initialArmorLevel;
	public HealthUpgradeEntry[] armorUpgradeTable;

	public int minPerformanceIndex;
	public int maxPerformanceIndex;

}
