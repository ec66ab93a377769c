/*
 * Checks the save format and the race generator. One test writes garage data through
 * Serialization, drops the in-memory save and reads the data back from the file. The other tests
 * build a bare GameProgression with nine tracks, three boss races and four random races, then run
 * GenerateLevels over many seeds and assert rules that hold for every seed tried.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveAndProgressionTests : GameTest
{
	[Fact]
	public void GarageIsSavedToTheFileAndReadBack()
	{
		CarData car = new CarData();
		car.carIndex = 3; car.colorIndex = 2; car.stripIndex = -1; car.decalIndex = 4; car.accessoriesMask = 5;
		car.speedUpgradeLevel = 1; car.boostUpgradeLevel = 2; car.armorUpgradeLevel = 3; car.wheelIndex = 1;
		car.weaponIndex = 2; car.weaponLevel = 7;
		CarOwnedData owned = new CarOwnedData();
		owned.isCarOwned = true;
		// Sets bit 4 of the decals mask; getMaskIndex reads it back after the reload.
		CarOwnedData.setMaskIndex(ref owned.decalsMask, 4, true);
		Serialization.SaveCarData(new CarData[] { new CarData(), car });
		Serialization.SaveCarOwnedData(new CarOwnedData[] { owned });
		// Flushed to the file before the save is dropped from memory.
		ValteRixPlayerPrefs.Save();

		DropSaveFromMemory();
		CarData[] cars = Serialization.LoadCarData();
		CarOwnedData[] owners = Serialization.LoadCarOwnedData();

		Assert.Equal(2, cars.Length);
		Assert.Equal(new[] { 3, 2, -1, 4, 5, 1, 2, 3, 1, 2, 7 }, new[] { cars[1].carIndex, cars[1].colorIndex, cars[1].stripIndex,
			cars[1].decalIndex, cars[1].accessoriesMask, cars[1].speedUpgradeLevel, cars[1].boostUpgradeLevel,
			cars[1].armorUpgradeLevel, cars[1].wheelIndex, cars[1].weaponIndex, cars[1].weaponLevel });
		Assert.True(owners[0].isCarOwned);
		Assert.True(CarOwnedData.getMaskIndex(owners[0].decalsMask, 4));
	}

	internal static GameProgression Progression()
	{
		GameProgression progression = new GameObject("GameProgression").AddComponent<GameProgression>();
		// Track i is named "Track i", which the name check on generated races relies on.
		progression.tracks = Enumerable.Range(0, 9).Select(i => new TrackInfo { name = "Track " + i, sceneName = "Scene" + i }).ToArray();
		progression.storyRaces = Enumerable.Range(0, 3).Select(i => Host.Prefab("Boss " + i).AddComponent<RaceDefinition>()).ToArray();
		progression.randomRaces = Enumerable.Range(0, 4).Select(i => Host.Prefab("Race " + i).AddComponent<RaceDefinition>()).ToArray();
		return progression;
	}

	[Fact]
	public void NextFiveRacesFollowTheRules()
	{
		GameProgression progression = Progression();
		for (int seed = 0; seed < 40; seed++)
		{
			Host.Seed(seed);
			RaceDefinition[] races = progression.GenerateLevels(0, 0);
			Assert.Equal(5, races.Length);
			for (int i = 1; i < 5; i++)
			{
				// levelIndex / 3 groups the nine tracks as 0-2, 3-5 and 6-8. Neighbouring races
				// never share a group, so track 4 straight after track 5 would fail.
				Assert.NotEqual(races[i - 1].levelIndex / 3, races[i].levelIndex / 3);
				// No track repeats among the five races.
				for (int j = 0; j < i; j++) Assert.NotEqual(races[j].levelIndex, races[i].levelIndex);
			}
			Assert.InRange(races.Count(r => r.specialRule != SpecialRule.None), 1, 2);
			Assert.All(races, r => Assert.Equal("Track " + r.levelIndex, r.name));
		}
	}

	[Fact]
	public void ForcedRulesPickOwnedCarsAndWeaponsAndBonusMaps()
	{
		GameProgression progression = Progression();
		progression.ForceSpecialRule = true;
		var picked = new HashSet<int>();
		for (int seed = 0; seed < 20; seed++)
		{
			Host.Seed(seed);
			progression.specialRuleForced = SpecialRule.FixedCar;
			// A car mask with bits 2 and 5 set; over twenty seeds, FixedCar races pick both of
			// those cars and no other.
			foreach (RaceDefinition r in progression.GenerateLevels(0, 0, 1, (1 << 2) | (1 << 5)).Where(r => r.specialRule == SpecialRule.FixedCar))
				picked.Add(r.specialRuleIndex);
			progression.specialRuleForced = SpecialRule.FixedWeapon;
			// The weapon mask 1 << 3 allows only weapon 3.
			Assert.All(progression.GenerateLevels(0, 0, 1 << 3, 1).Where(r => r.specialRule == SpecialRule.FixedWeapon),
				r => Assert.Equal(3, r.specialRuleIndex));
			progression.specialRuleForced = SpecialRule.BonusTrack;
			RaceDefinition[] bonus = progression.GenerateLevels(0, 0).Where(r => r.specialRule == SpecialRule.BonusTrack).ToArray();
			Assert.Equal(2, bonus.Length);
			// Each seed yields two bonus races, both on these tracks only.
			Assert.All(bonus, r => Assert.Contains(r.levelIndex, new[] { 2, 3, 4, 5, 8 }));
		}
		Assert.Equal(new HashSet<int> { 2, 5 }, picked);
	}
}
