/*
 * Serializable weapon entry: prefab, score, base ammo and damage, and costs.
 */
using UnityEngine;

[System.Serializable]
public class WeaponData
{
	public string description;
	public WeaponFire weapon;
	public int basePerformanceIndex;
	public int baseAmmo;
	public int baseDamage;
	public int purchaseCost;
	public int upgradeCost;
}
