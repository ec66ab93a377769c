using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The program's start: plays the engine's part for one race. It sets up what the garage scene holds, picks the
/// race as the garage does, loads the race's scene through the game's loading screen, lets the game's scripts
/// and physics drive it until the player has finished, and prints the result.
/// Usage: dotnet run --project example -- [seed]
/// </summary>
public static class Program
{
	const int FrameCap = 30 * 300;   // five minutes of game time at the host's 30 frames a second

	public static int Main(string[] args)
	{
		if (args.Length > 0) Host.Seed(int.Parse(args[0]));

		// A new save: the save file lives in a folder of its own, removed at the end.
		string saveFolder = Path.Combine(Path.GetTempPath(), "race-example-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveFolder);
		try { return Run(); }
		finally { if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true); }
	}

	static int Run()
	{
		Host.SceneLoader = scene => { if (Scenes.IsRaceScene(scene)) Scenes.RaceScene(); };

		// The garage scene.
		CarInstantiator instantiator = Scenes.CarInstantiator();
		GameProgression progression = Scenes.GameProgression();
		Scenes.RaceSettings();
		Host.Frame();

		// The stage list as the garage's go button generates it, and its first race as a stage button starts it.
		RaceDefinition[] races = progression.GenerateLevels(
			ValteRixPlayerPrefs.GetInt("DefeatedBossCount", 0), ValteRixPlayerPrefs.GetInt("RacesWon", 0),
			ValteRixPlayerPrefs.GetInt("OwnedWeapons", 1), Scenes.OwnedCarsMask(instantiator));
		RaceDefinition race = races[0];
		string scene = progression.SetupRace(Scenes.StageCar(instantiator, race), race);
		LoadScreen.LoadUsingLoadingScreen(scene);

		// The player's input scheme is the buttons one (InputConfig1, the game's default): once it has the car it
		// holds the accelerator (accelerate = 1) until the brake button is pressed, which it never is here.
		ResultInfo info = null;
		for (int frame = 0; frame < FrameCap && info == null; frame++)
		{
			Host.Frame();
			info = (ResultInfo)UnityEngine.Object.FindObjectOfType(typeof(ResultInfo));
		}
		SinglePlayerRaceControl control = SinglePlayerRaceControl.instance;
		if (info == null)
		{
			Console.WriteLine("The race did not finish within " + FrameCap + " frames.");
			return 1;
		}

		// Places: the finished cars by their race time, then the cars still racing, leading first.
		var standing = new List<GameObject>(control.GetAllCars());
		Func<GameObject, bool> done = car => car.GetComponent<CarControlNoTorque>().finished;
		Func<GameObject, float> time = car => car.GetComponent<CarStatsInRace>().time;
		standing.Sort((a, b) => done(a) != done(b) ? done(b).CompareTo(done(a))
			: done(a) ? time(a).CompareTo(time(b)) : b.transform.position.x.CompareTo(a.transform.position.x));

		Console.WriteLine("Race: " + race.name + " (" + scene + "), special rule " + race.specialRule + ", " + control.cars.Length + " cars");
		for (int i = 0; i < standing.Count; i++)
			Console.WriteLine((i + 1) + ". " + standing[i].name + "  " + (done(standing[i]) ? time(standing[i]).ToString("0.00") + " s" : "still racing"));
		int cash = info.moneyPosition + info.moneyCarDestroyed + info.moneyFlipsDone + info.moneyCollected;
		Console.WriteLine("Cash: " + cash + " (place " + info.moneyPosition + ", cars destroyed " + info.moneyCarDestroyed
			+ ", flips " + info.moneyFlipsDone + ", collected " + info.moneyCollected + ")");
		return 0;
	}
}
