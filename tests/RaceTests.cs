/*
 * Drives the race scene end to end through the test host. Each test first sets saved values, then
 * calls StartRace. StartRace installs a scene loader that builds the race scene when the loading
 * screen asks for it, and steps frames until the race control reports running. StartRace fills
 * race, definition and player, which the test then reads. buttonsOnly must be set before
 * StartRace, because the scene loader reads it while the race scene loads. Put teleports cars,
 * Find and Button reach scene objects, and the asserts check positions, saved keys and result data
 * after frames or seconds of simulated time.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The race scene as the program plays it: the garage's objects, a race loaded through the loading screen,
/// SinglePlayerRaceControl, the cars on the plain physics, their drivers, the director and the camera.
/// </summary>
public class RaceTests : GameTest
{
	/// <summary>
	/// Set by StartRace to the race control once it runs; null before StartRace is called.
	/// </summary>
	SinglePlayerRaceControl race;
	/// <summary>
	/// The stage actually raced: the first generated level, or the boss level when StartRace was
	/// given one. Tests compare its money values with ResultInfo.
	/// </summary>
	RaceDefinition definition;
	GameObject player;
	/// <summary>
	/// Read inside the scene loader, so it must be set before StartRace. When true, the tilt
	/// scheme's object is destroyed as the race scene loads.
	/// </summary>
	bool buttonsOnly;

	// The garage's objects, then the first stage (with the given rule) or the given boss, loaded as a stage
	// button does; returns when the countdown has released the cars.
	void StartRace(int boss = -1, SpecialRule rule = SpecialRule.None)
	{
		// Installed before loading, so the loading screen's scene change builds the race scene;
		// any other scene is ignored.
		Host.SceneLoader = scene =>
		{
			if (!Scenes.IsRaceScene(scene)) return;
			Scenes.RaceScene();
			// DestroyImmediate removes the tilt scheme at once, rather than at the end of the
			// frame.
			if (buttonsOnly) Object.DestroyImmediate(Find<InputConfig2>().gameObject);
		};
		CarInstantiator ci = Scenes.CarInstantiator();
		GameProgression progression = Scenes.GameProgression();
		Scenes.RaceSettings();
		Host.Frame();
		// Takes the single generated level. The fourth argument is the owned-cars mask, so the
		// level only uses cars the garage has.
		definition = progression.GenerateLevels(0, 0, 1, Scenes.OwnedCarsMask(ci))[0];
		// The rule is set before the boss check, so a boss race drops the rule argument.
		definition.specialRule = rule;
		if (boss >= 0) definition = progression.GetBossLevel(boss);
		LoadScreen.LoadUsingLoadingScreen(progression.SetupRace(Scenes.StageCar(ci, definition), definition));
		// Waits at most 300 frames. The instance may not exist yet while the loading screen runs,
		// so both the null check and the running check are needed. If the cap is hit, the assert
		// below fails.
		for (int i = 0; i < 300 && (SinglePlayerRaceControl.instance == null || !SinglePlayerRaceControl.instance.IsRunning()); i++)
			Host.Frame();
		race = SinglePlayerRaceControl.instance;
		Assert.True(race.IsRunning());
		player = race.GetPlayerCar();
	}

	/// <summary>
	/// Teleports a car upright to (x, y) on the z = 0 plane. Its velocity is left as it was, so
	/// callers set it themselves when needed.
	/// </summary>
	static void Put(GameObject car, float x, float y = 1.2f)
	{
		car.transform.position = new Vector3(x, y, 0f);
		car.transform.rotation = Quaternion.identity;
	}

	static T Find<T>() where T : Component
	{
		// FindObjectsOfTypeAll also returns inactive objects, so a hidden input scheme is still
		// found. The first match is taken, and an empty result throws.
		return (T)Resources.FindObjectsOfTypeAll(typeof(T))[0];
	}

	static UIButton Button(Component scheme, string name)
	{
		// Buttons sit under the scheme's BottomOffset child, the node that the input offset moves.
		return scheme.transform.FindChild("BottomOffset").FindChild(name).GetComponent<UIButton>();
	}

	[Fact]
	public void ARaceRunsFromTheSettingsToThePlayersWin()
	{
		StartRace();
		Assert.Equal(4, race.cars.Length);
		Assert.Equal("Player", player.name);
		Assert.Equal(0, ValteRixPlayerPrefs.GetInt("RacesWon", 0));

		// The player overtakes the field just before the line.
		Host.RunSeconds(3);
		Put(player, Scenes.FinishX - 2f);
		player.rigidbody.velocity = new Vector3(15f, 0f, 0f);
		// Half a second at 15 units/s carries the car well past the line, which is two units
		// ahead.
		Host.RunSeconds(0.5f);

		ResultInfo info = (ResultInfo)Object.FindObjectOfType(typeof(ResultInfo));
		Assert.False(race.IsRunning());
		Assert.Equal(1, info.racePosition);
		Assert.Equal(definition.firstPlaceMoney, info.moneyPosition);
		Assert.False(info.isRunningAgainstBoss);
		float time = player.GetComponent<CarStatsInRace>().time;
		// Three seconds of running plus the final dash puts the race time just above 3 s.
		Assert.InRange(time, 3f, 3.7f);
		// raceTime is kept in hundredths of a second: 3.25 s is stored as 325, and one hundredth
		// of slack covers rounding.
		Assert.InRange(info.raceTime, (long)(time * 100) - 1, (long)(time * 100) + 1);
		Assert.Equal(1, Saved("RacesWon"));
		Assert.Equal(2, Saved("StartCountdown"));
	}

	[Fact]
	public void PlacesGoInFinishingOrder_AndALossCountsOnlyTheLastStartingRace()
	{
		ValteRixPlayerPrefs.SetInt("RacesWon", 2);
		ValteRixPlayerPrefs.SetInt("StartCountdown", 1);
		// On a stage without weapons the garage's missiles wait for the next race; the shield serves this one.
		ValteRixPlayerPrefs.SetInt("ConsumableMissiles", 1);
		ValteRixPlayerPrefs.SetInt("ConsumableShield", 1);
		StartRace(-1, SpecialRule.NoWeapon);
		Destructible life = player.GetComponent<Destructible>();
		// The shield consumable starts the car with four times its normal life.
		Assert.Equal(life.maxLife * 4, life.currentLife);
		Assert.Equal(1, Saved("ConsumableMissiles"));
		Host.RunSeconds(1);
		// Rivals go 5, 10 and 15 units past the line. A frame passes before the player crosses, so
		// every rival's finish is recorded first.
		for (int i = 1; i < race.cars.Length; i++) Put(race.cars[i], Scenes.FinishX + 5f * i);
		Host.Frame();
		Put(player, Scenes.FinishX + 1f);
		Host.Frame();

		ResultInfo info = (ResultInfo)Object.FindObjectOfType(typeof(ResultInfo));
		// Fourth of four cars. Place money uses a zero-based index, so fourth place reads index 3.
		Assert.Equal(4, info.racePosition);
		Assert.Equal(definition.GetMoneyForPlace(3), info.moneyPosition);
		Assert.True(race.cars[1].GetComponent<CarStatsInRace>().time < player.GetComponent<CarStatsInRace>().time);
		// A loss keeps RacesWon as it was but clears StartCountdown and BossToShow.
		Assert.Equal(2, Saved("RacesWon"));
		Assert.Equal(0, Saved("StartCountdown"));
		Assert.Equal(0, Saved("BossToShow"));
	}

	[Fact]
	public void ABossWinCountsTheBoss_AndTheGaragesConsumablesServeOneRace()
	{
		ValteRixPlayerPrefs.SetInt("RacesWon", 4);
		ValteRixPlayerPrefs.SetInt("StartCountdown", 0);
		ValteRixPlayerPrefs.SetInt("ConsumableShield", 1);
		ValteRixPlayerPrefs.SetInt("ConsumableBoost", 1);
		// Boss 0's level; the boss car takes slot 1 among the cars.
		StartRace(0);
		Assert.Equal("Boss 0", race.cars[1].name);
		CarControlNoTorque control = player.GetComponent<CarControlNoTorque>();
		// The nitro tank waits for go.
		Assert.InRange(player.transform.position.x, Scenes.StartX - 1f, Scenes.StartX + 1f);
		Assert.InRange(player.rigidbody.velocity.x, -1f, 1f);
		Assert.True(control.useShieldConsumable && control.useBoostConsumable && !control.useMissilesConsumable);
		// Only the player's car gets the garage's consumables; the boss car does not.
		Assert.False(race.cars[1].GetComponent<CarControlNoTorque>().useShieldConsumable);
		// Both consumables are taken out of the save when the race starts, so they serve a single
		// race.
		Assert.Equal(0, Saved("ConsumableShield"));
		Assert.Equal(0, Saved("ConsumableBoost"));

		// Past the engine's start clip, the player wins.
		Host.RunSeconds(1.5f);
		Put(player, Scenes.FinishX + 1f);
		Host.Frame();
		Assert.True(((ResultInfo)Object.FindObjectOfType(typeof(ResultInfo))).isRunningAgainstBoss);
		// A boss win raises the defeated count, queues boss 1 to show and resets RacesWon from 4
		// to 0.
		Assert.Equal(1, Saved("DefeatedBossCount"));
		Assert.Equal(1, Saved("BossToShow"));
		Assert.Equal(0, Saved("RacesWon"));

		// The finish stops the engine; the tank's ten seconds, begun at go, run only while the race does.
		Host.RunSeconds(7);
		Assert.False(control.playerSound.transform.FindChild("engine").audio.isPlaying);
		// The tank's clock paused at the finish, so its special nitro colour animation is still
		// set.
		Assert.Same(GlobalVars.specialNitroColorMain, control.boostParticleSystem.GetComponent<ParticleAnimator>().colorAnimation);
	}

	[Fact]
	public void ThrottleDrivesThePlayersCar_BothSchemesSteerIt_AndAFlipIsCounted()
	{
		StartRace();
		CarInput input = player.GetComponent<CarInput>();
		CarControlNoTorque control = player.GetComponent<CarControlNoTorque>();
		// The car accelerates by default, with no button held.
		Assert.Equal(1f, input.accelerate);
		Host.RunSeconds(3);
		Assert.True(control.isFullyGrounded);
		// After three seconds at full throttle, the car is on the ground 20 to 60 units down the
		// track.
		Assert.InRange(player.transform.position.x, 20f, 60f);
		Assert.InRange(player.transform.position.y, 0.5f, 2f);

		// Buttons: high in the air the CCW arrow spins the car half round, the CW arrow stops the spin a turn on.
		InputConfig1 buttons = Find<InputConfig1>();
		UIButton ccw = Button(buttons, "CCWArrow"), cw = Button(buttons, "CWArrow");
		// Eighty units up and at rest leaves time for a full turn before landing.
		Put(player, 150f, 80f);
		player.rigidbody.velocity = Vector3.zero;
		Host.Press(ccw);
		float turned = 0, last = 0;
		// Runs at least two frames, then stops on landing or after 150 frames.
		for (int i = 0; i < 150 && (i < 2 || !control.isGrounded); i++)
		{
			Host.Frame();
			// The first argument is read before the assignment updates last. DeltaAngle wraps each
			// step into -180..180, so going from 350 to 10 degrees adds 20 rather than -340.
			turned += Mathf.DeltaAngle(last, last = player.transform.eulerAngles.z);
			// Past half a turn, the CCW arrow is let go and the CW arrow is pressed to brake the
			// spin.
			if (turned > 180f && Host.Release(ccw)) Host.Press(cw);
			// Once the spin has stopped or reversed, CW is let go so the car does not turn back.
			if (player.rigidbody.angularVelocity.z <= 0f) Host.Release(cw);
		}
		Host.RunSeconds(0.5f);
		// One full turn, give or take 30 degrees, counts as one flip.
		Assert.InRange(turned, 330f, 390f);
		Assert.Equal(1, player.GetComponent<CarStatsInRace>().flipCount);
		Assert.True(control.isFullyGrounded);

		// Tilt: switched to as the pause menu does, the device's tilt steers.
		race.PlayerInputConfig = 2;
		Assert.False(buttons.gameObject.active);
		Put(player, 150f, 60f);
		Host.SetOrientation(DeviceOrientation.LandscapeLeft);
		// In landscape-left, this tilt is read as a full counterclockwise rotate of +1.
		Host.SetAcceleration(new Vector3(0f, 0.5f, -0.8f));
		Host.RunSeconds(0.5f);
		Assert.Equal(1f, input.rotate);
		Assert.True(player.rigidbody.angularVelocity.z > 0.5f);
		Assert.Equal(2, ValteRixPlayerPrefs.GetInt("InputConfig", 1));
	}

	[Fact]
	public void ARivalDrivesToTheFinishTargetingThePlayer_AndTheDirectorTakesFarCarsOffPhysicsAndBack()
	{
		StartRace();
		Director director = Find<Director>();
		// At the start the last director entry simulates and the first does not, so the test
		// follows the last one.
		DirectorAIData near = director.directorAIs[director.directorAIs.Length - 1];
		Assert.True(near.isSimulating);
		Assert.False(director.directorAIs[0].isSimulating);

		// The player brakes at the start; the rivals drive off, out of its range onto the recorded track.
		Host.Press(Button(Find<InputConfig1>(), "BreakButton"));
		Host.RunSeconds(4);
		Assert.InRange(player.transform.position.x, -1f, 3f);
		Transform car = near.carTransform;
		Assert.False(near.isSimulating);
		// Off physics, the rigidbody is kinematic and the car's control stops simulating, yet the
		// car keeps moving along the recorded track.
		Assert.True(car.rigidbody.isKinematic);
		Assert.False(car.GetComponent<CarControlNoTorque>().isSimulating);
		float x = car.position.x;
		Host.RunSeconds(2);
		// Two seconds later it has moved another 20 to 60 units, so kinematic driving keeps making
		// progress.
		Assert.InRange(car.position.x, x + 20f, x + 60f);

		// The player comes up behind it: physics again. Away from the others, the player is its target.
		Put(player, car.position.x - 10f);
		Host.Frame();
		Assert.True(near.isSimulating);
		Assert.False(car.rigidbody.isKinematic);
		// Both cars are moved near the finish, eight units apart and away from the other rivals.
		Put(car.gameObject, Scenes.FinishX - 40f);
		Put(player, Scenes.FinishX - 48f);
		Host.RunSeconds(0.5f);
		Assert.Same(player.GetComponent<PathPrediction>(), near.driverAI.targetEnemy);
		Host.RunSeconds(3);
		// A rival reaching the line leaves the race running.
		Assert.True(car.GetComponent<CarControlNoTorque>().finished);
		Assert.True(race.IsRunning());
	}

	[Fact]
	public void ADestroyedCarComesBackAtACheckpointOrOnTheGround_AndRacesOn()
	{
		StartRace();
		// A trigger box 10 units wide, centred at (100, 5) on the CheckPointAreas layer. A car
		// destroyed inside it respawns at (90, 1.5).
		GameObject area = new GameObject("CheckPointArea");
		area.layer = Layers.CheckPointAreas;
		area.transform.position = new Vector3(100f, 5f, 0f);
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.size = new Vector3(10f, 10f, 10f);
		box.isTrigger = true;
		area.AddComponent<CheckPointArea>().respawnPosition = new Vector3(90f, 1.5f, 0f);
		Destructible life = player.GetComponent<Destructible>();

		Put(player, 100f, 5f);
		// Far more damage than any life total. The car is destroyed and moved to the respawn point
		// within the same call.
		life.ChangeLife(-10000);
		Assert.Equal(new Vector3(90f, 1.5f, 0f), player.transform.position);
		Host.Frame();
		// The car stays inactive for about a second before coming back.
		Assert.False(player.active);
		Host.RunSeconds(1.2f);
		Assert.True(player.active);
		Assert.Equal(life.maxLife, life.currentLife);
		// Back at normal full life and invincible; within five seconds it is vulnerable again and
		// driving past x = 120.
		Assert.True(life.invincible);
		Host.RunSeconds(5);
		Assert.False(life.invincible);
		Assert.True(player.transform.position.x > 120f);

		Put(player, 200f, 8f);
		life.ChangeLife(-10000);
		// Outside any checkpoint area, the car comes back on the ground below where it died: x is
		// kept and y becomes 1.
		Assert.Equal(new Vector3(200f, 1f, 0f), player.transform.position);
		Host.RunSeconds(3);
		Assert.True(player.transform.position.x > 210f);
		Assert.Equal(2, player.GetComponent<CarStatsInRace>().deathCount);
	}

	[Fact]
	public void TheCameraFollowsThePlayersCar()
	{
		StartRace();
		Transform cam = Camera.main.transform;
		Host.RunSeconds(3);
		// The camera stays between 2 units behind and 8 units ahead of the car, both after driving
		// and after a jump along the track.
		Assert.InRange(cam.position.x - player.transform.position.x, -2f, 8f);
		Put(player, 150f);
		Host.RunSeconds(1);
		Assert.InRange(cam.position.x - player.transform.position.x, -2f, 8f);
		Assert.True(cam.position.y > player.transform.position.y);
	}

	[Fact]
	public void TheInputSchemeComesFromTheSave_SwitchesAndTakesItsOffset_AndTheNearestCarSkipsRespawningOnes()
	{
		// Saved before the race starts, so the race control takes the tilt scheme from the save.
		ValteRixPlayerPrefs.SetInt("InputConfig", 2);
		StartRace();
		InputConfig1 buttons = Find<InputConfig1>();
		InputConfig2 tilt = Find<InputConfig2>();
		Assert.False(buttons.gameObject.active);
		Assert.True(tilt.gameObject.active);
		Assert.Equal(2, race.PlayerInputConfig);

		race.PlayerInputConfig = 1;
		Assert.True(buttons.gameObject.active);
		Host.Frame();
		Host.Press(Button(buttons, "CWArrow"));
		// The CW arrow sets rotate to -1 at once, without waiting a frame.
		Assert.Equal(-1f, player.GetComponent<CarInput>().rotate);
		Assert.Equal(1, ValteRixPlayerPrefs.GetInt("InputConfig", 2));

		race.SetInputOffset(0.5f);
		Assert.Equal(0.5f, ValteRixPlayerPrefs.GetFloat("InputOffset", 1));
		// Both schemes' BottomOffset nodes move to offset times offsetFactor minus the camera's
		// ratio delta. For example, 0.5 with a factor of 10 and a delta of 1 gives 4.
		float y = 0.5f * buttons.offsetFactor - CameraChangeSizeOnRatio.GetDelta();
		Assert.Equal(y, buttons.transform.FindChild("BottomOffset").localPosition.y);
		Assert.Equal(y, tilt.transform.FindChild("BottomOffset").localPosition.y);

		float sqr;
		GameObject rival = race.cars[race.cars.Length - 1];
		// Right after the start, the last car is nearest to the player; the player is passed in
		// and is not returned.
		Assert.Same(rival, race.GetNearestCar(player.transform.position, player, out sqr));
		Assert.Equal((rival.transform.position - player.transform.position).sqrMagnitude, sqr, 3);
		// An inactive car, as during respawning, is passed over.
		rival.SetActiveRecursively(false);
		Assert.NotSame(rival, race.GetNearestCar(player.transform.position, player, out sqr));
		foreach (GameObject car in race.GetAllCars()) car.SetActiveRecursively(false);
		// With every car inactive there is no answer: the result is null and the distance stays
		// infinite.
		Assert.Null(race.GetNearestCar(Vector3.zero, null, out sqr));
		Assert.Equal(Mathf.Infinity, sqr);
		foreach (GameObject car in race.cars) car.SetActiveRecursively(true);
	}

	[Fact]
	public void AnOnlySchemeGetsThePlayersCar()
	{
		buttonsOnly = true;
		StartRace();
		// No tilt scheme exists, not even an inactive one, so the buttons scheme alone drives the
		// car.
		Assert.Empty(Resources.FindObjectsOfTypeAll(typeof(InputConfig2)));
		Assert.Equal(1f, player.GetComponent<CarInput>().accelerate);
		Host.Press(Button(Find<InputConfig1>(), "BreakButton"));
		// The brake button turns the default throttle of +1 into -1.
		Assert.Equal(-1f, player.GetComponent<CarInput>().accelerate);
	}
}
