/*
 * Checks the loading path: the Play button's analytics event and garage load through LoadScreen,
 * and stage buttons that build the race car by the stage's special rule. These then load the track
 * or the tutorial after a delay, and a kept RaceSettings survives a load. Each test replaces
 * Host.SceneLoader so loads are recorded or simulated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadScreenTests : GameTest
{
	[Fact]
	public void PlayLogsAndLoadsTheGarageKeepingTheClickSound()
	{
		var loads = new List<string>();
		Host.SceneLoader = loads.Add;
		GameObject bar = new GameObject("Bar");
		bar.AddComponent<UIPanel>();
		GameObject menu = new GameObject("MainMenu");
		foreach (string name in new[] { "CodeButton", "PlayButton" })
			Child(Child(menu, name), "BotFundo").transform.parent.gameObject.AddComponent<UIButton>();
		MenuButtons buttons = menu.AddComponent<MenuButtons>();
		buttons.ValteRixBar = bar;
		buttons.selectSound = AudioClip.Create("Select", 2f);
		Host.Frame();

		Assert.True(Host.Tap(menu.transform.Find("PlayButton")));

		Assert.Contains(FlurryPlugin.Events, e => e.name == "MainMenu_to_Garage");
		// The load is marked at once but happens two frames later. The menu is then gone while the
		// click's one-shot audio still plays, and duringLoad clears one frame after.
		Assert.True(LoadScreen.duringLoad);
		Host.RunFrames(2);
		Assert.Equal(new[] { "Garage" }, loads);
		Assert.Equal("Garage", LoadScreen.loadedLevelName);
		Assert.Null(GameObject.Find("MainMenu"));
		Assert.True(GameObject.Find("one shot audio").GetComponent<AudioSource>().isPlaying);
		Host.Frame();
		Assert.False(LoadScreen.duringLoad);
	}

	/// <summary>
	/// Taps go, then returns the race of the first of the five stage buttons whose race has the
	/// given rule.
	/// </summary>
	static RaceDefinition StageWith(StageScene s, SpecialRule rule)
	{
		Host.Tap(s.go);
		return Enumerable.Range(0, 5).Select(i => s.Stage(i).raceDefinition).First(r => r.specialRule == rule);
	}

	static void TapStage(StageScene s, RaceDefinition race)
	{
		Host.Tap(Enumerable.Range(0, 5).Select(i => s.Stage(i)).First(b => b.raceDefinition == race).GetComponent<UIButton>());
	}

	[Fact]
	public void AStageSetsUpItsRaceAndLoadsTheTrackAfterItsDelay()
	{
		ValteRixPlayerPrefs.SetInt("WatchedTutorial", 3);
		// Only weapon 2 is owned, at level 4, and FixedWeapon gives the car that weapon while car
		// 0's saved parts show weaponIndex -1.
		ValteRixPlayerPrefs.SetInt("OwnedWeapons", 1 << 2);
		ValteRixPlayerPrefs.SetInt("WeaponLevel2", 4);
		StageScene s = new StageScene();
		s.gp.ForceSpecialRule = true;
		s.gp.specialRuleForced = SpecialRule.FixedWeapon;
		RaceDefinition race = StageWith(s, SpecialRule.FixedWeapon);

		TapStage(s, race);

		RaceSettings settings = RaceSettings.Instance;
		Assert.Equal("Player", settings.playerCar.name);
		CarData car = settings.playerCar.carData;
		Assert.Equal(new[] { 0, 2, 4 }, new[] { car.carIndex, car.weaponIndex, car.weaponLevel });
		Assert.Equal(-1, s.gui.usedParts[0].weaponIndex);
		// The track loads between 0.9 s and 1.1 s after the tap, keeping the same CarData object.
		Host.RunSeconds(0.9f);
		Assert.Empty(s.loads);
		Host.RunSeconds(0.2f);
		Host.RunFrames(2);
		Assert.Equal(new[] { Scenes.SceneName(race.levelIndex) }, s.loads);
		Assert.True(RaceSettings.Instance.raceDefinition == race);
		Assert.Same(car, RaceSettings.Instance.playerCar.carData);
	}

	[Theory]
	[InlineData(SpecialRule.FixedCar, 3, 1, 3, -1)]
	[InlineData(SpecialRule.NoWeapon, 0, -2, 0, -1)]
	[InlineData(SpecialRule.None, 0, 1, 3, 1)]
	public void TheRaceCarFollowsTheStageRuleAndTheTutorialComesFirstWhileDue(SpecialRule rule, int carIndex, int weapon, int level, int savedWeapon)
	{
		// WatchedTutorial 2 makes the tutorial due, unlike 3 above, so Tutorial loads with the
		// track kept in GlobalVars.sceneToLoad.
		ValteRixPlayerPrefs.SetInt("WatchedTutorial", 2);
		ValteRixPlayerPrefs.SetInt("CurrentWeapon", 1);
		ValteRixPlayerPrefs.SetInt("WeaponLevel1", 3);
		StageScene s = new StageScene();
		RaceDefinition race = StageWith(s, SpecialRule.None);
		// FixedCar takes specialRuleIndex 3 as the car, and NoWeapon sets weapon -2 at level 0;
		// only None keeps weapon 1 in the saved parts.
		race.specialRule = rule;
		race.specialRuleIndex = 3;

		TapStage(s, race);
		Host.RunSeconds(1.1f);
		Host.RunFrames(2);

		CarData car = RaceSettings.Instance.playerCar.carData;
		Assert.Equal(new[] { carIndex, weapon, level }, new[] { car.carIndex, car.weaponIndex, car.weaponLevel });
		Assert.Equal(savedWeapon, s.gui.usedParts[0].weaponIndex);
		Assert.Equal(new[] { "Tutorial" }, s.loads);
		Assert.Equal(Scenes.SceneName(race.levelIndex), GlobalVars.sceneToLoad);
	}

	[Fact]
	public void TheGaragesOwnRaceSettingsGiveWayToTheKeptOne()
	{
		RaceSettings settings = Scenes.RaceSettings();
		RaceDefinition race = (RaceDefinition)Object.Instantiate(Scenes.GameProgression().randomRaces[0]);
		settings.SetRaceDefinition(race);
		// The loader stands in for a scene that brings its own RaceSettings; after the load only
		// the earlier one, with its race, remains.
		Host.SceneLoader = name => new GameObject("RaceSettings").AddComponent<RaceSettings>();

		LoadScreen.LoadUsingLoadingScreen("Garage");
		Host.RunFrames(3);

		Assert.Single(Object.FindObjectsOfType(typeof(RaceSettings)));
		Assert.Same(settings, RaceSettings.Instance);
		Assert.True(race == settings.raceDefinition);
	}
}
