/*
 * Serializable setup of one car: model, paint, decal, strip, accessory bits, wheel, weapon and
 * upgrade levels, with -1 defaults marking optional parts and levels as unset.
 */
using UnityEngine;

[System.Serializable]
public class CarData {

	public int carIndex;
	public int colorIndex;
	public int stripIndex = -1;
	public int decalIndex = -1;
	public int accessoriesMask;
	public int speedUpgradeLevel = -1;
	public int boostUpgradeLevel = -1;
	public int armorUpgradeLevel = -1;
	public int wheelIndex;
	public int weaponIndex = -1;
	public int weaponLevel;

	/// <summary>
	/// Copies each field into a new instance, so later changes to the copy leave this one
	/// untouched.
	/// </summary>
	public CarData Clone()
	{
		CarData d = new CarData();

		d.carIndex = carIndex;
		d.colorIndex = colorIndex;
		d.stripIndex = stripIndex;
		d.decalIndex = decalIndex;
		d.accessoriesMask = accessoriesMask;
		d.speedUpgradeLevel = speedUpgradeLevel;
		d.boostUpgradeLevel = boostUpgradeLevel;
		d.armorUpgradeLevel = armorUpgradeLevel;
		d.wheelIndex = wheelIndex;
		d.weaponIndex = weaponIndex;
		d.weaponLevel = weaponLevel;

		return d;
	}
}
