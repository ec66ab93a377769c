/*
 * Builds racing cars from setup data and tunes opponents toward a target performance index.
 * GetPerformanceIndex scores a CarData from the car's base value, its upgrade levels and its
 * weapon. CalculatePerformanceLimits stores each car's reachable score range, and the overall
 * range in minPerformance and maxPerformance. The two random builders clamp a target to those
 * ranges, pick a car and weapon, and add random upgrades until the score reaches the target. They
 * then call InstantiateRaceCar, which copies prefab parts, weapons and upgrade stats onto a new
 * car. The limits are filled lazily through performanceLimitsUpdated, which is not serialized, so
 * each new instance starts with the flag false and computes them on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarInstantiator : MonoBehaviour {


	/// <summary>
	/// Points per speed level; speed, armor and boost scores grow linearly with level, and weapon
	/// levels do the same through performanceIndexPerWeaponLevel.
	/// </summary>
	public int performanceIndexPerSpeedUpgrade = 10;
	public int performanceIndexPerArmorUpgrade = 10;
	public int performanceIndexPerBoostUpgrade = 10;
	/// <summary>
	/// Highest weapon level the random builders reach; it also enters the maximum score and the
	/// denominator of the appearance probability.
	/// </summary>
	public int weaponUpgradesCount = 10;
	public int performanceIndexPerWeaponLevel = 5;

	public int accessoryCost;
	public int decalCost;
	public int stripCost;
	public int wheelCost;
	public int colorCost;

	/// <summary>
	/// Regular cars, reached through indices below 100.
	/// </summary>
	public CarInstantiatorData[] cars;

	/// <summary>
	/// Cars reached through indices 100 and up, where index 100 maps to element 0.
	/// </summary>
	public CarInstantiatorData[] moneyCars;

	/// <summary>
	/// One less than cars.Length, so the last cars entry is outside every loop and range check that
	/// uses carCount; with 9 entries, indices 0..7 are valid.
	/// </summary>
	public int carCount { get { return cars.Length - 1; } }

	/// <summary>
	/// Wheel prefabs; a built car copies a single one for all of its wheels.
	/// </summary>
	public Transform[] wheels;
	public WeaponData[] weapons;
	/// <summary>
	/// Extra weapon given only to player cars, mounted under the Weapon object's Missile child.
	/// </summary>
	public WeaponFire specialWeapon;


	/// <summary>
	/// Set once CalculatePerformanceLimits has run; the min and max below mean nothing before that.
	/// </summary>
	[NonSerialized]
	public bool performanceLimitsUpdated;
	[NonSerialized]
	public int minPerformance;
	[NonSerialized]
	public int maxPerformance;

	public PlayerSoundController playerSoundPrefab;
	public Transform shadowPrefab;

	public int MapGarageIndex(int i)
	{
		return i;
	}

	/// <summary>
	/// Indices below 100 read cars, and larger ones read moneyCars at i-100, so 103 yields
	/// moneyCars[3]; negative or too-large indices throw from the array access.
	/// </summary>
	public CarInstantiatorData GetCar(int i)
	{
		if (i < 100)
		{
			return cars[i];
		}
		else
		{
			return moneyCars[i-100];
		}
	}

	/// <summary>
	/// Levels of zero or -1 add nothing, and weaponIndex -2 adds no weapon points. Example with
	/// default rates: base 100, speed 2, armor 1, boost 0, and a weapon scoring 20 at level 3 give
	/// 100+20+10+20+15 = 165.
	/// </summary>
	public int GetPerformanceIndex(CarData data)
	{
		int PI = GetCar(data.carIndex).basePerformanceIndex;

		if (data.speedUpgradeLevel > 0)
		{
			PI += data.speedUpgradeLevel * performanceIndexPerSpeedUpgrade;
		}

		if (data.armorUpgradeLevel > 0)
		{
			PI += data.armorUpgradeLevel * performanceIndexPerArmorUpgrade;
		}

		if (data.boostUpgradeLevel > 0)
		{
			PI += data.boostUpgradeLevel * performanceIndexPerBoostUpgrade;
		}

		if ( data.weaponIndex >= 0 )
		{
			PI += weapons[data.weaponIndex].basePerformanceIndex;

			if (data.weaponLevel > 0)
			{
				PI += data.weaponLevel * performanceIndexPerWeaponLevel;
			}
		}

		return PI;
	}

	/// <summary>
	/// A regular car's minimum is its base plus the first weapon's score. Its maximum adds the last
	/// weapon's score, every upgrade table filled to its last entry, and all weaponUpgradesCount
	/// weapon levels. Example with defaults: base 100, tables of length 4, 3 and 3, weapons scoring
	/// 0 and 30 give upgrades 30+20+20 = 70, so min 100 and max 100+30+70+50 = 250.
	/// </summary>
	public void CalculatePerformanceLimits()
	{
		performanceLimitsUpdated = true;
		// Starting from the extreme int values lets the first usable car set both bounds.
		minPerformance = int.MaxValue;
		maxPerformance = int.MinValue;

		for (int i = 0; i < carCount; i++)
		{
			CarInstantiatorData c = GetCar(i);

			// Cars without an empty prefab get a zero-width range and are kept out of the overall
			// bounds.
			if (c.emptyCar == null)
			{
				// Not in use
				c.minPerformanceIndex = c.basePerformanceIndex;
				c.maxPerformanceIndex = c.basePerformanceIndex;
				continue;
			}

			int upgrades = 
				(c.speedUpgradeTable.Length - 1) * performanceIndexPerSpeedUpgrade +
				(c.armorUpgradeTable.Length - 1) * performanceIndexPerArmorUpgrade + 
				(c.boostUpgradeTable.Length - 1) * performanceIndexPerBoostUpgrade;
			
			// Only the first and last entries of weapons enter the range.
			c.minPerformanceIndex = c.basePerformanceIndex + weapons[0].basePerformanceIndex;
			c.maxPerformanceIndex = c.basePerformanceIndex + weapons[weapons.Length - 1].basePerformanceIndex + 
				upgrades + weaponUpgradesCount * performanceIndexPerWeaponLevel;
			minPerformance = Mathf.Min(minPerformance, c.minPerformanceIndex); 
			maxPerformance = Mathf.Max(maxPerformance, c.maxPerformanceIndex); 
		}

		// Money cars have no weapon terms, so their range runs from base to base plus full upgrade
		// tables, and they do not touch the overall bounds.
		for (int i = 0; i < moneyCars.Length; i++)
		{
			int upgrades = 
				(moneyCars[i].speedUpgradeTable.Length - 1) * performanceIndexPerSpeedUpgrade +
					(moneyCars[i].armorUpgradeTable.Length - 1) * performanceIndexPerArmorUpgrade + 
					(moneyCars[i].boostUpgradeTable.Length - 1) * performanceIndexPerBoostUpgrade;

			moneyCars[i].minPerformanceIndex = moneyCars[i].basePerformanceIndex;
			moneyCars[i].maxPerformanceIndex = moneyCars[i].basePerformanceIndex + upgrades;
		}
	}

	/// <summary>
	/// The car index is stored as moneyCarType+100 so that GetCar and InstantiateRaceCar resolve it
	/// to moneyCars. Appearance comes from the default setup fields, and the car is not treated as
	/// a player car.
	/// </summary>
	public Transform InstantiateMoneyCar(int targetPerformanceIndex, int moneyCarType, Vector3 position, Quaternion rotation)
	{
		// Fills the limits lazily so the clamp below sees real ranges rather than zeros.
		if (!performanceLimitsUpdated)
		{
			CalculatePerformanceLimits();
		}

		// Try to get a performance index close to target
		CarData instanceData = new CarData();
		int performanceIndex = moneyCars[moneyCarType].basePerformanceIndex;

		instanceData.carIndex = moneyCarType + 100;

		targetPerformanceIndex = Mathf.Clamp(targetPerformanceIndex, 
		                                     moneyCars[moneyCarType].minPerformanceIndex, 
		                                     moneyCars[moneyCarType].maxPerformanceIndex);
	
		// Levels start at 0 rather than the -1 default, so each increment maps to a valid table
		// entry and the stat tables get applied.
		instanceData.armorUpgradeLevel = 0;
		instanceData.boostUpgradeLevel = 0;
		instanceData.speedUpgradeLevel = 0;
		instanceData.weaponLevel = 0;
		List<int> posibleUpgradesList = new List<int>();

		// A level rises only while level+1 stays inside its table, so the top level is Length-1,
		// and weapon level stops at weaponUpgradesCount. The loop can overshoot by one step: base
		// 100, target 125 and 10-point steps reach 130 unless a 5-point weapon step lands on 125.
		while (performanceIndex < targetPerformanceIndex)
		{
			posibleUpgradesList.Clear();

			if (instanceData.armorUpgradeLevel + 1 < moneyCars[moneyCarType].armorUpgradeTable.Length)
			{
				posibleUpgradesList.Add(0);
			}

			if (instanceData.boostUpgradeLevel + 1 < moneyCars[moneyCarType].boostUpgradeTable.Length)
			{
				posibleUpgradesList.Add(1);
			}

			if (instanceData.speedUpgradeLevel + 1 < moneyCars[moneyCarType].speedUpgradeTable.Length)
			{
				posibleUpgradesList.Add(2);
			}

			if (instanceData.weaponLevel < weaponUpgradesCount)
			{
				posibleUpgradesList.Add(3);
			}

			// With every table full and the weapon maxed, this stops below the target instead of
			// looping forever.
			if (posibleUpgradesList.Count == 0)
			{
				break;
			}

			int up = posibleUpgradesList[UnityEngine.Random.Range(0, posibleUpgradesList.Count)];
			switch (up)
			{
			case 0:
				instanceData.armorUpgradeLevel++;
				performanceIndex += performanceIndexPerArmorUpgrade;
				break;
			case 1:
				instanceData.boostUpgradeLevel++;
				performanceIndex += performanceIndexPerBoostUpgrade;
				break;
			case 2:
				instanceData.speedUpgradeLevel++;
				performanceIndex += performanceIndexPerSpeedUpgrade;
				break;
			case 3:
				instanceData.weaponLevel++;
				performanceIndex += performanceIndexPerWeaponLevel;
				break;
			}
		}

		// Get a target performance index and instantiate cars close to that index
		return InstantiateRaceCar(instanceData, position, rotation, false, false);
	}

	/// <summary>
	/// A fixedCar in 0..carCount-1 is used directly, with the target clamped to its range;
	/// otherwise a car is drawn from those covering the clamped target. fixedWeapon -2 gives no
	/// weapon, a valid index uses that weapon, and anything else draws among weapons that keep the
	/// score at or below the target. Appearance is randomized.
	/// </summary>
	public Transform InstantiateRandomRaceCarWithPerformanceIndex(int targetPerformanceIndex, 
	                                                              int fixedCar, 
	                                                              int fixedWeapon,
	                                                              CarData carToAvoid,
	                                                              Vector3 position, Quaternion rotation)
	{
		if (!performanceLimitsUpdated)
		{
			CalculatePerformanceLimits();
		}

		// Reused for the car, weapon and upgrade choices, and cleared between uses.
		List<int> candidates = new List<int>();

		// Try to get a performance index close to target
		CarData instanceData = new CarData();

		int performanceIndex;

		// Fixed car
		if (fixedCar >= 0 && fixedCar < carCount)
		{
			performanceIndex = GetCar(fixedCar).basePerformanceIndex;
			instanceData.carIndex = fixedCar;

			targetPerformanceIndex = Mathf.Clamp(targetPerformanceIndex, 
			                                     GetCar(fixedCar).minPerformanceIndex, 
			                                     GetCar(fixedCar).maxPerformanceIndex);
		}
		else
		{
			targetPerformanceIndex = Mathf.Clamp(targetPerformanceIndex, minPerformance, maxPerformance);
			
			// Only the first 8 cars are candidates. If none spans the target, the list is empty and
			// Random.Range(0, 0) returns 0, so the index lookup throws.
			for (int k = 0; k < 8; k++)
			{
				CarInstantiatorData c = GetCar(k);
				if (c.emptyCar != null && c.minPerformanceIndex <= targetPerformanceIndex && c.maxPerformanceIndex >= targetPerformanceIndex)
				{
					candidates.Add(k);
				}
			}
			
			int randomCarIndex = candidates[UnityEngine.Random.Range(0, candidates.Count)];
			performanceIndex = GetCar(randomCarIndex).basePerformanceIndex;
			instanceData.carIndex = randomCarIndex;

			candidates.Clear();
		}

		// Fetched once here for the table lengths read in the fill loop.
		CarInstantiatorData carData = GetCar(instanceData.carIndex);

		// Weapon 
		if (fixedWeapon == -2)
		{
			// -2 is passed on so that InstantiateRaceCar builds the car without a weapon, and no
			// weapon score is added.
			instanceData.weaponIndex = -2;
		}
		else if (fixedWeapon >= 0 && fixedWeapon < weapons.Length)
		{
			instanceData.weaponIndex = fixedWeapon;
			performanceIndex += weapons[fixedWeapon].basePerformanceIndex;
		}
		else
		{
			// Keeps only weapons that do not push the total past the target; for example, base
			// 150, target 170 and weapons scoring 0, 15 and 30 leave the first two.
			for (int k = 0; k < weapons.Length ; k++)
			{
				if (performanceIndex + weapons[k].basePerformanceIndex <= targetPerformanceIndex)
				{
					candidates.Add(k);
				}
			}
			
			int randomWeaponIndex = candidates[UnityEngine.Random.Range(0, candidates.Count)];
			instanceData.weaponIndex = randomWeaponIndex;
			performanceIndex += weapons[randomWeaponIndex].basePerformanceIndex;
		}

		// Fill up with upgrades
		instanceData.armorUpgradeLevel = 0;
		instanceData.boostUpgradeLevel = 0;
		instanceData.speedUpgradeLevel = 0;
		instanceData.weaponLevel = 0;
		while (performanceIndex < targetPerformanceIndex)
		{
			candidates.Clear();
			
			if (instanceData.armorUpgradeLevel + 1 < carData.armorUpgradeTable.Length)
			{
				candidates.Add(0);
			}

			if (instanceData.boostUpgradeLevel + 1 < carData.boostUpgradeTable.Length)
			{
				candidates.Add(1);
			}
			
			if (instanceData.speedUpgradeLevel + 1 < carData.speedUpgradeTable.Length)
			{
				candidates.Add(2);
			}
			
			if (instanceData.weaponLevel < weaponUpgradesCount)
			{
				candidates.Add(3);
			}

			if (candidates.Count == 0)
			{
				break;
			}
			
			int up = candidates[UnityEngine.Random.Range(0, candidates.Count)];
			switch (up)
			{
			case 0:
				instanceData.armorUpgradeLevel++;
				performanceIndex += performanceIndexPerArmorUpgrade;
				break;
			case 1:
				instanceData.boostUpgradeLevel++;
				performanceIndex += performanceIndexPerBoostUpgrade;
				break;
			case 2:
				instanceData.speedUpgradeLevel++;
				performanceIndex += performanceIndexPerSpeedUpgrade;
				break;
			case 3:
				instanceData.weaponLevel++;
				performanceIndex += performanceIndexPerWeaponLevel;
				break;
			}
		}

		// Get a target performance index and instantiate cars close to that index
		return InstantiateRaceCar(instanceData, position, rotation, true, false);
	}


	/// <summary>
	/// Player overload: appearance is read from instanceData, and the car gets the special weapon
	/// and sound controller reserved for player cars.
	/// </summary>
	public Transform InstantiateRaceCar(CarData instanceData, Vector3 position, Quaternion rotation)
	{
		return InstantiateRaceCar(instanceData, position, rotation, false, true);
	}

	/// <summary>
	/// Returns null for a null setup or a car index outside 0..carCount-1 and 100..moneyCars.Length+99.
	/// When randomizeAppearance is set, colour, decal, strip, accessories and wheels are rolled
	/// instead of read from instanceData.
	/// </summary>
	public Transform InstantiateRaceCar(CarData instanceData, 
	                                    Vector3 position, Quaternion rotation, bool randomizeAppearance, bool isPlayerCar)
	{

		if (instanceData == null)
		{
			return null;
		}
		if ((instanceData.carIndex < 0 || instanceData.carIndex >= carCount) &&
		    (instanceData.carIndex < 100 || instanceData.carIndex >= moneyCars.Length+100))
		{
			return null;
		}

		CarInstantiatorData carData = GetCar(instanceData.carIndex);

		// randomize probability depending on the quality of upgrades
		float p = 0;
		// p is the share of possible upgrades taken, and serves below as the chance for each
		// decal, strip and accessory. Example: levels 2, 1, 3 and weapon 4 sum to 10, and tables
		// of length 4, 4, 4 with weaponUpgradesCount 10 give 22, so p is about 0.45. Lengths
		// rather than top levels are summed, so p stays below 1.
		if (randomizeAppearance)
		{
			int upgradeSum = 
				instanceData.armorUpgradeLevel + 
				instanceData.boostUpgradeLevel + 
				instanceData.speedUpgradeLevel + 
				instanceData.weaponLevel;

			int maxUpgradeSum = 
				(carData.armorUpgradeTable.Length) +
				(carData.boostUpgradeTable.Length) +
				(carData.speedUpgradeTable.Length) +
				(weaponUpgradesCount);

			p = (float)upgradeSum / (float)maxUpgradeSum;
		}
		Transform car;

		// A car with an empty prefab is assembled part by part from the full prefab's graphics;
		// otherwise the full prefab is used as it is.
		if (carData.emptyCar != null)
		{
			car = (Instantiate(carData.emptyCar,position,rotation) as GameObject).transform;

			// Graphics are read from the fullCar prefab itself and copied under the new car's
			// BodyGraphics.
			Transform graphicsContainer = carData.fullCar.transform.FindChild("BodyGraphics");

			Transform backGraphics = graphicsContainer.FindChild("Back");
			Transform frontGraphics = graphicsContainer.FindChild("Front");

			int colorIndex = instanceData.colorIndex;
			if (randomizeAppearance)
			{
				// The random colour is drawn from 0..4 and then clamped, so cars with fewer
				// colours get their last colour more often.
				colorIndex = UnityEngine.Random.Range(0, 5);
			}

			// Clamping also stops an out-of-range saved colorIndex from throwing; 7 with 3 colours
			// becomes 2.
			colorIndex = Mathf.Clamp(colorIndex, 0, carData.colors.Length-1);

			// Assigning a parent keeps the world pose, so the source's local position, rotation
			// and scale are copied afterwards; every copied part below follows this pattern.
			Transform b = Instantiate(backGraphics) as Transform;
			b.parent = car.FindChild("BodyGraphics");
			b.localPosition = backGraphics.localPosition;
			b.localRotation = backGraphics.localRotation;
			b.localScale = backGraphics.localScale;

			Transform f = Instantiate(frontGraphics) as Transform;
			f.parent = car.FindChild("BodyGraphics");
			f.localPosition = frontGraphics.localPosition;
			f.localRotation = frontGraphics.localRotation;
			f.localScale = frontGraphics.localScale;

			// Only the front part receives the tint.
			f.GetComponent<PackedSprite>().SetColor(carData.colors[colorIndex]);

			// Decals
			if (randomizeAppearance)
			{
				// Decals and strips are each added with chance p, as one random option of the
				// container's CarUseOne.
				if (UnityEngine.Random.value <= p)
				{
					Transform decalsContainer = carData.fullCar.transform.FindChild("Decals");
					Transform randomDecal = decalsContainer.GetComponent<CarUseOne>().GetRandomOption();
					Transform d = Instantiate(randomDecal) as Transform;
					d.parent = car.FindChild("Decals");
					d.localPosition = randomDecal.localPosition;
					d.localRotation = randomDecal.localRotation;
					d.localScale = randomDecal.localScale;
				}
			}
			else if (instanceData.decalIndex != -1)
			{
				// -1 means no decal; any other index goes to GetOption.
				Transform decalsContainer = carData.fullCar.transform.FindChild("Decals");
				Transform decal = 
					decalsContainer.GetComponent<CarUseOne>().GetOption(instanceData.decalIndex);
				Transform d = Instantiate(decal) as Transform;
				d.parent = car.FindChild("Decals");
				d.localPosition = decal.localPosition;
				d.localRotation = decal.localRotation;
				d.localScale = decal.localScale;
			}

			// Strips
			if (randomizeAppearance)
			{
				if (UnityEngine.Random.value <= p)
				{
					Transform stripsContainer = carData.fullCar.transform.FindChild("Strips");
					Transform randomStrip = stripsContainer.GetComponent<CarUseOne>().GetRandomOption();
					Transform d = Instantiate(randomStrip) as Transform;
					d.parent = car.FindChild("Strips");
					d.localPosition = randomStrip.localPosition;
					d.localRotation = randomStrip.localRotation;
					d.localScale = randomStrip.localScale;
				}
			}
			else if (instanceData.stripIndex != -1)
			{
				Transform stripsContainer = carData.fullCar.transform.FindChild("Strips");
				Transform strip = 
					stripsContainer.GetComponent<CarUseOne>().GetOption(instanceData.stripIndex);
				Transform d = Instantiate(strip) as Transform;
				d.parent = car.FindChild("Strips");
				d.localPosition = strip.localPosition;
				d.localRotation = strip.localRotation;
				d.localScale = strip.localScale;
			}

			// Accessories
			if (randomizeAppearance)
			{
				// Each accessory option is rolled on its own with chance p, so several or none may
				// appear.
				Transform accessoryContainer = carData.fullCar.transform.FindChild("Accessories");
				CarUseMask cm = accessoryContainer.GetComponent<CarUseMask>();

				int numAccesories = cm.options.Length;
				Transform a = car.FindChild("Accessories");

				for (int i = 0; i < numAccesories; i++)
				{
					if (UnityEngine.Random.value <= p)
					{
						Transform originalGraphics = cm.options[i];
						Transform d = Instantiate(originalGraphics) as Transform;
						d.parent = a;
						d.localPosition = originalGraphics.localPosition;
						d.localRotation = originalGraphics.localRotation;
						d.localScale = originalGraphics.localScale;
					}
				}
			}
			else if (instanceData.accessoriesMask != 0)
			{
				Transform accessoryContainer = carData.fullCar.transform.FindChild("Accessories");
				CarUseMask cm = accessoryContainer.GetComponent<CarUseMask>();

				int numAccesories = cm.options.Length;
				Transform a = car.FindChild("Accessories");

				for (int i = 0; i < numAccesories; i++)
				{
					// Bit i of accessoriesMask selects option i; mask 5 (binary 101) adds options
					// 0 and 2.
					if ((instanceData.accessoriesMask & (1 << i)) != 0)
					{
						// Set
						Transform originalGraphics = cm.options[i];
						Transform d = Instantiate(originalGraphics) as Transform;
						d.parent = a;
						d.localPosition = originalGraphics.localPosition;
						d.localRotation = originalGraphics.localRotation;
						d.localScale = originalGraphics.localScale;
					} 
				}
			}

			// Wheels
			Transform wheelsContainer = car.FindChild("Wheels");
			// The full prefab's setup supplies the wheel count and placement, and the new car's
			// setup receives the copied graphics, so it needs at least as many wheel slots.
			CarSetupNoTorque fullCarSetup = carData.fullCar.GetComponent<CarSetupNoTorque>();
			CarSetupNoTorque carSetup = car.GetComponent<CarSetupNoTorque>();
			int wheelCount = fullCarSetup.wheels.Length;
			Transform originalWheels = null;
			if (randomizeAppearance)
			{
				originalWheels = wheels[UnityEngine.Random.Range(0, wheels.Length)];
			}
			else
			{
				// An out-of-range wheelIndex falls back to the first wheel prefab instead of
				// throwing.
				if (instanceData.wheelIndex < 0 || instanceData.wheelIndex >= wheels.Length)
				{
					originalWheels = wheels[0];
				}
				else
				{
					originalWheels = wheels[instanceData.wheelIndex];
				}
			}
			for (int i = 0; i < wheelCount; i++)
			{
				Transform wheelGraphics = Instantiate(originalWheels) as Transform;
				wheelGraphics.parent = wheelsContainer;

				Transform fullCarWheel = fullCarSetup.wheels[i].wheelGraphic;
				wheelGraphics.localPosition = fullCarWheel.localPosition;
				wheelGraphics.localRotation = fullCarWheel.localRotation;
				wheelGraphics.localScale = fullCarWheel.localScale;
				carSetup.wheels[i].wheelGraphic = wheelGraphics;
			}

			// Moving parts of the full prefab's body, inactive ones included, are copied and made
			// to track the first wheel's new graphic, so this has to run after the wheel loop.
			CarMovablePart[] movableParts = graphicsContainer.GetComponentsInChildren<CarMovablePart>(true);
			if (movableParts.Length > 0)
			{
				foreach (CarMovablePart cmp in movableParts)
				{
					CarMovablePart d = Instantiate(cmp) as CarMovablePart;
					Transform t = d.transform;
					t.parent = car.FindChild("BodyGraphics");
					t.localPosition = cmp.transform.localPosition;
					t.localRotation = cmp.transform.localRotation;
					t.localScale = cmp.transform.localScale;
					d.targetLookAt = carSetup.wheels[0].wheelGraphic;
				}
			}

			// Weapon
			Transform wc = car.FindChild("Weapon");
			CarInput ci = car.GetComponent<CarInput>();

			WeaponFire o = null;
			// -2 means no weapon; any other invalid index falls back to weapon 0, and 0 is written
			// back into the caller's instanceData.
			if (instanceData.weaponIndex == -2)
			{
				o = null;
			}
			else if (instanceData.weaponIndex < 0 || instanceData.weaponIndex >= weapons.Length)
			{
				instanceData.weaponIndex = 0;
				o = weapons[0].weapon;
			}
			else
			{
				o = weapons[instanceData.weaponIndex].weapon;
			}

			if (o != null)
			{
				WeaponFire wg = Instantiate(o) as WeaponFire;
				Transform t = wg.transform;
				t.parent = wc;
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = new Vector3(-1,1,1);
				wg.input = ci;
				// Ammo and damage grow by 0.4 of the base per weapon level, with integer division:
				// base ammo 20 at level 3 gives 20*22/10 = 44, and base damage 15 at level 1 gives
				// 210/10 = 21.
				wg.maxAmmo = 
					(weapons[instanceData.weaponIndex].baseAmmo * (10 + 4 * instanceData.weaponLevel))/10;
				wg.SetCurrentAmmo(wg.maxAmmo);

				wg.GetComponent<FireSpread>().damage = 
					(weapons[instanceData.weaponIndex].baseDamage * (10 + 4 * instanceData.weaponLevel) ) / 10;

				// The player's chooser holds the normal and the special weapon, while other cars
				// get a chooser holding only the normal one; canUseNone is false in both.
				if (isPlayerCar)
				{
					WeaponFire wg2 = (Instantiate(specialWeapon) as WeaponFire);
					Transform missile = wc.FindChild("Missile");
					Transform t2 = wg2.transform;
					t2.parent = missile;
					t2.localPosition = Vector3.zero;
					t2.localRotation = Quaternion.identity;
					t2.localScale = new Vector3(-1,1,1);
					wg2.input = ci;

					// The special weapon keeps a reference to this chooser.
					CarUseOne c = wc.gameObject.AddComponent<CarUseOne>();
					wg2.weaponChooser = c;
					c.options = new Transform[2];
					c.options[0] = t;
					c.options[1] = t2;
					c.canUseNone = false;
					c.disableOnlyTopElement = true;
				}
				else
				{
					CarUseOne c = wc.gameObject.AddComponent<CarUseOne>();
					c.options = new Transform[1];
					c.options[0] = t;
					c.canUseNone = false;
					c.disableOnlyTopElement = true;
				}
			}


			// Car Setup Stats
			// Speed Level
			if (instanceData.speedUpgradeLevel >= 0 && instanceData.speedUpgradeLevel < carData.speedUpgradeTable.Length)
			{
				// Each stat block applies only for a level inside its table, so the -1 default
				// keeps the prefab's values.
				carSetup.topSpeed = carData.speedUpgradeTable[instanceData.speedUpgradeLevel].topSpeed;
				carSetup.topSpeedFullTorque = carData.speedUpgradeTable[instanceData.speedUpgradeLevel].topSpeedFullTorque;
				carSetup.acceleration = carData.speedUpgradeTable[instanceData.speedUpgradeLevel].acceleration;
			}

			// Boost Level
			if (instanceData.boostUpgradeLevel >= 0 && instanceData.boostUpgradeLevel < carData.boostUpgradeTable.Length)
			{
				carSetup.boostTimePerFlip = carData.boostUpgradeTable[instanceData.boostUpgradeLevel].boostDuration;
				carSetup.boostForce = carData.boostUpgradeTable[instanceData.boostUpgradeLevel].boostForce;
			}

			// Armor Level
			if (instanceData.armorUpgradeLevel >= 0 && instanceData.armorUpgradeLevel < carData.armorUpgradeTable.Length)
			{
				Destructible d = car.GetComponent<Destructible>();
				// Setting maxLife alone would leave current health at its old value, so health is
				// refilled to the new maximum.
				d.maxLife = carData.armorUpgradeTable[instanceData.armorUpgradeLevel].health;
				d.SetCurrentToMax();
			}
		}
		else
		{
			// This car comes only in one version
			car = (Instantiate(carData.fullCar,position,rotation) as GameObject).transform;

			// With no weapon, child 1 is destroyed too unless the description matches that one
			// name, and then child 0 is destroyed and the chooser emptied and set to -1. Destroy
			// takes effect only after the current frame, so GetChild(0) still finds the first
			// child here.
			if (instanceData.weaponIndex == -2)
			{
				if (carData.description != "Vindicator")
				{
					Transform wc = car.FindChild("Weapon");
					CarUseOne c = wc.gameObject.AddComponent<CarUseOne>();
					Destroy(car.FindChild("Weapon").GetChild(1).gameObject);
				}
				Destroy(car.FindChild("Weapon").GetChild(0).gameObject);
				car.FindChild("Weapon").GetComponent<CarUseOne>().options = new Transform[0];
				car.FindChild("Weapon").GetComponent<CarUseOne>().SetIndex(-1);
			}
			else if (isPlayerCar)
			{
				// For the player, cars other than the one with that description get the special
				// weapon under Missile and a two-entry chooser; the first option is whichever
				// first child is not named Missile.
				if (carData.description != "Vindicator")
				{
					Transform wc = car.FindChild("Weapon");
					Transform t = wc.GetChild(0);
					if (t.name == "Missile")
					{
						// Wrong ordering of the weapons
						t = wc.GetChild(1);
					}

					CarInput ci = car.GetComponent<CarInput>();
					WeaponFire wg = (Instantiate(specialWeapon) as WeaponFire);
					Transform missile = wc.FindChild("Missile");
					Transform t2 = wg.transform;
					t2.parent = missile;
					t2.localPosition = Vector3.zero;
					t2.localRotation = Quaternion.identity;
					t2.localScale = new Vector3(-1,1,1);
					wg.input = ci;
					CarUseOne c = wc.gameObject.AddComponent<CarUseOne>();
					wg.weaponChooser = c;
					c.options = new Transform[2];
					c.options[0] = t;
					c.options[1] = t2;
					c.canUseNone = false;
					c.disableOnlyTopElement = true;
				}
				else
				{
					// This is the vindicator. Set ammo to 3
					Transform wc = car.FindChild("Weapon");
					Transform t = wc.GetChild(0);
					t.GetComponent<WeaponFire>().SetCurrentAmmo(3);
				}
			}


			// In this branch only money cars take stats from the tables; regular full-prefab cars
			// keep the prefab values.
			if (instanceData.carIndex >= 100)
			{
				// Speed Level
				CarSetupNoTorque carSetup = car.GetComponent<CarSetupNoTorque>();
				if (instanceData.speedUpgradeLevel >= 0 && instanceData.speedUpgradeLevel < carData.speedUpgradeTable.Length)
				{
					carSetup.topSpeed = carData.speedUpgradeTable[instanceData.speedUpgradeLevel].topSpeed;
					carSetup.topSpeedFullTorque = carData.speedUpgradeTable[instanceData.speedUpgradeLevel].topSpeedFullTorque;
					carSetup.acceleration = carData.speedUpgradeTable[instanceData.speedUpgradeLevel].acceleration;
				}

				// Boost Level
				if (instanceData.boostUpgradeLevel >= 0 && instanceData.boostUpgradeLevel < carData.boostUpgradeTable.Length)
				{
					carSetup.boostTimePerFlip = carData.boostUpgradeTable[instanceData.boostUpgradeLevel].boostDuration;
					carSetup.boostForce = carData.boostUpgradeTable[instanceData.boostUpgradeLevel].boostForce;
				}
				
				// Armor Level
				if (instanceData.armorUpgradeLevel >= 0 && instanceData.armorUpgradeLevel < carData.armorUpgradeTable.Length)
				{
					Destructible d = car.GetComponent<Destructible>();
					d.maxLife = carData.armorUpgradeTable[instanceData.armorUpgradeLevel].health;
					d.SetCurrentToMax();

				}
			}


		}

		// Runs for both branches once all parts are in place.
		car.GetComponent<CarInput>().Reset();
		if (isPlayerCar)
		{
			PlayerSoundController soundController = Instantiate(playerSoundPrefab) as PlayerSoundController;
			// The sound controller goes under the car's parent, as a sibling of the car, and the
			// car's control points to it.
			soundController.transform.parent = car.parent;
			car.GetComponent<CarControlNoTorque>().playerSound = soundController;
		}

		// Every built car, player or not, gets a shadow as a child.
		Transform shadow = Instantiate(shadowPrefab) as Transform;
		shadow.parent = car;

		return car;
	}

	/// <summary>
	/// Shows the full prefab at the fixed point (-5,0,10) and switches its built-in parts through
	/// masks and indices instead of copying parts; wheels and weapon stay as in the prefab.
	/// </summary>
	public Transform InstantiateGarageCar(CarData usedParts) 
	{
		Vector3 pos = new Vector3(-5,0,10);
		CarInstantiatorData carData = GetCar(usedParts.carIndex);
		Transform car = (Instantiate(carData.fullCar,pos,Quaternion.identity) as GameObject).transform;

		// Accessories
		Transform a = car.FindChild("Accessories");
		// The accessory mask goes straight to the prefab's CarUseMask.
		CarUseMask m = a.GetComponent<CarUseMask>();
		m.SetMask(usedParts.accessoriesMask);

		// Cruncher Color Set
		Transform graphicsContainer = car.FindChild("BodyGraphics");
		Transform cc = graphicsContainer.FindChild("Front");
		// The colour applies only when a Front part exists and the index is valid; otherwise the
		// prefab tint stays.
		if (cc != null && usedParts.colorIndex >= 0 && usedParts.colorIndex < carData.colors.Length)
		{
			cc.GetComponent<PackedSprite>().SetColor(carData.colors[usedParts.colorIndex]);
		}
		
		// Decals
		Transform d = car.FindChild("Decals");
		CarUseOne dm = d.GetComponent<CarUseOne>();
		// Decal and strip indices, -1 included, are passed to SetIndex unchanged.
		dm.SetIndex(usedParts.decalIndex);
		
		// Strips
		Transform s = car.FindChild("Strips");
		CarUseOne sm = s.GetComponent<CarUseOne>();
		sm.SetIndex(usedParts.stripIndex);


		return car;
	}
}
