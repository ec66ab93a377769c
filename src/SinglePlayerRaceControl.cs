using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one race in the race scene: spawns the cars, counts down, releases them, ranks them at the
/// finish line (this object's x) and leaves a ResultInfo for the results screen.
/// </summary>
public class SinglePlayerRaceControl : MonoBehaviour
{
	public static SinglePlayerRaceControl instance = null;
	
	public RaceSettings raceSettings;
	// [0] is the player, [1] the boss in a boss race; a destroyed car's entry reads as null.
	public GameObject[] cars = new GameObject[0];
	public Vector3 startPosition;
	public Transform predictionMarker;
	
	// Rivals start ahead of the player, this far apart on x.
	const float carSpacing = 8f;
	// Seconds between the player's finish and the results screen.
	const float resultsDelay = 2f;
	
	private int inputConfig;
	private InputConfig1 input1;
	private InputConfig2 input2;
	private bool running;
	private bool released;
	private bool[] finished;
	private int finishedCount;
	private float startTime;
	private InputDirectorDriverAI[] controllers;
	private List<EnemyCarConfig> enemyConfigs = new List<EnemyCarConfig>();
	
	private RaceDefinition raceDefinition;
	private MessageDisplay messageDisplay;
	private CameraControl cameraControl;
	private RaceTime raceTime;
	private Director director;
	
	public int PlayerInputConfig
	{
		get { return inputConfig; }
		set
		{
			inputConfig = value;
			ValteRixPlayerPrefs.SetInt("InputConfig", value);
			ApplyInputConfig();
		}
	}
	
	void Awake()
	{
		instance = this;
		inputConfig = ValteRixPlayerPrefs.GetInt("InputConfig", 1);
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	IEnumerator Start()
	{
		raceSettings = RaceSettings.Instance;
		raceDefinition = raceSettings.raceDefinition;
		messageDisplay = FindObjectOfType(typeof(MessageDisplay)) as MessageDisplay;
		raceTime = FindObjectOfType(typeof(RaceTime)) as RaceTime;
		director = FindObjectOfType(typeof(Director)) as Director;
		cameraControl = Camera.main.GetComponent<CameraControl>();
		input1 = FindAny<InputConfig1>();
		input2 = FindAny<InputConfig2>();
		
		SpawnCars();
		// The player's car passes its flips, kills, deaths and bad landings to the message display.
		cars[0].AddComponent<PlayerGUI>().messages = messageDisplay;
		ApplyInputConfig();
		if (ValteRixPlayerPrefs.HasKey("InputOffset"))
		{
			SetInputOffset(ValteRixPlayerPrefs.GetFloat("InputOffset", 1));
		}
		cameraControl.target = cars[0].transform;
		
		// One frame lets the cars run their own Start before the director touches them.
		yield return null;
		
		if (director != null)
		{
			director.Setup(cars[0].transform, cars, enemyConfigs.ToArray(), controllers, startPosition.x, transform.position.x);
		}
		
		messageDisplay.Countdown();
		StartCoroutine(cameraControl.StartingCameraAnimation(Vector3.zero));
		yield return new WaitForSeconds(messageDisplay.countdownCooldown);
		
		// Go: the clock starts and every car gets its driver.
		raceTime.StartTimer();
		startTime = Time.time;
		cars[0].GetComponent<CarControlNoTorque>().playerSound.OnEngineStart();
		for (int i = 0; i < controllers.Length; i++)
		{
			if (cars[i + 1] != null)
			{
				controllers[i].SetInput(cars[i + 1].GetComponent<CarInput>());
			}
		}
		if (director != null)
		{
			director.Setup2();
		}
		released = true;
		running = true;
		HandInput();
	}
	
	/// <summary>
	/// Player at the start, then the rivals (the boss first) ahead of it, nearest last.
	/// </summary>
	void SpawnCars()
	{
		CarInstantiatorHolder holder = FindObjectOfType(typeof(CarInstantiatorHolder)) as CarInstantiatorHolder;
		CarInstantiator instantiator = holder.holder;
		CarData playerData = raceSettings.playerCar.carData;
		List<GameObject> spawned = new List<GameObject>();
		
		Transform player = instantiator.InstantiateRaceCar(playerData, startPosition, Quaternion.identity);
		player.name = raceSettings.playerCar.name;
		player.GetComponent<Destructible>().type = DestructibleType.Player;
		CarControlNoTorque control = player.GetComponent<CarControlNoTorque>();
		control.useShieldConsumable = TakeConsumable("ConsumableShield");
		// Cars carry no weapon on a NoWeapon stage: the missiles wait for the next armed race.
		control.useMissilesConsumable = raceDefinition.specialRule != SpecialRule.NoWeapon && TakeConsumable("ConsumableMissiles");
		control.useBoostConsumable = TakeConsumable("ConsumableBoost");
		ValteRixPlayerPrefs.Save();
		spawned.Add(player.gameObject);
		
		raceDefinition.CalculateRandomParameters();
		enemyConfigs.Clear();
		foreach (EnemyCarConfig ec in raceDefinition.enemies)
		{
			if (ec.isBoss)
				enemyConfigs.Insert(0, ec);
			else
				enemyConfigs.Add(ec);
		}
		
		int targetIndex = instantiator.GetPerformanceIndex(playerData);
		int fixedCar = raceDefinition.specialRule == SpecialRule.FixedCar ? raceDefinition.specialRuleIndex : -1;
		int fixedWeapon = raceDefinition.specialRule == SpecialRule.FixedWeapon ? raceDefinition.specialRuleIndex : -1;
		if (raceDefinition.specialRule == SpecialRule.NoWeapon)
		{
			fixedWeapon = -2;
		}
		int[] moneyCarTypes = null;
		if (raceDefinition.specialRule == SpecialRule.BonusTrack)
		{
			moneyCarTypes = GameProgression.CreateBonusCarTypeList(raceDefinition.difficultyLevel);
		}
		
		controllers = new InputDirectorDriverAI[enemyConfigs.Count];
		for (int i = 0; i < enemyConfigs.Count; i++)
		{
			EnemyCarConfig ec = enemyConfigs[i];
			Vector3 position = startPosition + new Vector3(carSpacing * (enemyConfigs.Count - i), 0, 0);
			int target = targetIndex + ec.randomConfigPerformanceOffset;
			Transform car;
			if (moneyCarTypes != null)
				car = instantiator.InstantiateMoneyCar(target, moneyCarTypes[i % moneyCarTypes.Length], position, Quaternion.identity);
			else if (ec.useRandomCarConfig)
				car = instantiator.InstantiateRandomRaceCarWithPerformanceIndex(target, fixedCar, fixedWeapon, playerData, position, Quaternion.identity);
			else
				car = instantiator.InstantiateRaceCar(ec.fixedConfig, position, Quaternion.identity, false, false);
			car.name = ec.name;
			
			// The driver gets the car when the countdown ends; its profile is copied so the
			// director's tuning never reaches the race definition.
			GameObject driver = new GameObject("AI " + ec.name);
			controllers[i] = driver.AddComponent<InputDirectorDriverAI>();
			if (ec.startingAIProfile != null)
			{
				controllers[i].driverProfile = CopyProfile(ec.startingAIProfile);
			}
			spawned.Add(car.gameObject);
		}
		
		cars = spawned.ToArray();
		finished = new bool[cars.Length];
		// Each car draws at its own depth so overlapping sprites do not fight.
		for (int i = 0; i < cars.Length; i++)
		{
			cars[i].GetComponent<CarControlNoTorque>().OffsetGraphicsDepth(i);
		}
	}
	
	/// <summary>
	/// A consumable bought in the garage is used by this race only.
	/// </summary>
	static bool TakeConsumable(string key)
	{
		bool bought = ValteRixPlayerPrefs.GetInt(key, 0) != 0;
		ValteRixPlayerPrefs.SetInt(key, 0);
		return bought;
	}
	
	static DriverProfile CopyProfile(DriverProfile p)
	{
		DriverProfile d = new DriverProfile();
		d.safeDrive = p.safeDrive;
		d.targetPlayerOnly = p.targetPlayerOnly;
		d.aggressive = p.aggressive;
		d.cautious = p.cautious;
		d.saveBoostTarget = p.saveBoostTarget;
		d.saveAmmoTarget = p.saveAmmoTarget;
		d.speedFactor = p.speedFactor;
		d.abilityFactor = p.abilityFactor;
		d.drivingAbility = p.drivingAbility;
		d.aimAbility = p.aimAbility;
		d.pathingAbility = p.pathingAbility;
		return d;
	}
	
	/// <summary>
	/// Shows the chosen scheme, hides the other, and hands it the player's car once released.
	/// </summary>
	void ApplyInputConfig()
	{
		if (input1 == null || input2 == null)
		{
			return;
		}
		input1.gameObject.SetActiveRecursively(inputConfig != 2);
		input2.gameObject.SetActiveRecursively(inputConfig == 2);
		if (released)
		{
			HandInput();
		}
	}
	
	/// <summary>
	/// SetInput reaches InputConfig1/2 and any KeyboardInput or PredictionAI on the scheme's object.
	/// </summary>
	void HandInput()
	{
		Component scheme = (inputConfig == 2) ? (Component)input2 : input1;
		if (scheme != null)
		{
			scheme.SendMessage("SetInput", cars[0].GetComponent<CarInput>());
		}
	}
	
	public void SetInputOffset(float offset)
	{
		ValteRixPlayerPrefs.SetFloat("InputOffset", offset);
		if (input1 != null && input2 != null)
		{
			input1.SetOffset(offset);
			input2.SetOffset(offset);
		}
	}
	
	public bool IsRunning()
	{
		return running;
	}
	
	public GameObject GetPlayerCar()
	{
		return (cars.Length > 0) ? cars[0] : null;
	}
	
	public GameObject[] GetAllCars()
	{
		List<GameObject> all = new List<GameObject>();
		foreach (GameObject car in cars)
		{
			if (car != null)
				all.Add(car);
		}
		return all.ToArray();
	}
	
	public GameObject GetNearestCar(Vector3 pos, GameObject exclude, out float sqrDistance)
	{
		GameObject nearest = null;
		sqrDistance = Mathf.Infinity;
		foreach (GameObject car in cars)
		{
			// A car hidden while it respawns is not a target.
			if (car == null || car == exclude || !car.active)
				continue;
			float d = (car.transform.position - pos).sqrMagnitude;
			if (d < sqrDistance)
			{
				sqrDistance = d;
				nearest = car;
			}
		}
		return nearest;
	}
	
	void Update()
	{
		if (!running)
		{
			return;
		}
		// Places go in the order the cars reach the finish line's x.
		for (int i = 0; i < cars.Length; i++)
		{
			if (cars[i] == null || finished[i] || cars[i].transform.position.x < transform.position.x)
				continue;
			finished[i] = true;
			finishedCount++;
			cars[i].GetComponent<CarControlNoTorque>().SetFinished();
			cars[i].GetComponent<CarStatsInRace>().time = Time.time - startTime;
			if (i == 0)
			{
				PlayerFinished(finishedCount);
				return;
			}
		}
	}
	
	/// <summary>
	/// place is 1-based; MessageDisplay counts places from 0.
	/// </summary>
	void PlayerFinished(int place)
	{
		running = false;
		raceTime.StopTimer();
		cars[0].GetComponent<CarControlNoTorque>().playerSound.OnEngineStop();
		
		Finish finish = FindObjectOfType(typeof(Finish)) as Finish;
		if (finish != null)
		{
			StartCoroutine(finish.OnFinish());
		}
		messageDisplay.Place(place - 1);
		messageDisplay.PlayFinishSound(place - 1);
		BGMControl bgm = FindObjectOfType(typeof(BGMControl)) as BGMControl;
		if (bgm != null)
		{
			bgm.RaceFinish();
		}
		cameraControl.EndCameraCloseup();
		
		FillResultInfo(place);
		SaveProgression(place);
		StartCoroutine(ShowResults());
	}
	
	/// <summary>
	/// Money per count comes from GlobalVars; rows ResultGUI hides for a rule pay nothing, so its
	/// total matches the rows it shows.
	/// </summary>
	void FillResultInfo(int place)
	{
		CarStatsInRace stats = cars[0].GetComponent<CarStatsInRace>();
		ResultInfo info = new GameObject("ResultInfo").AddComponent<ResultInfo>();
		SpecialRule rule = raceDefinition.specialRule;
		
		info.raceNumber = raceDefinition.levelIndex;
		info.raceTime = (long)(raceTime.GetCurrentTime() * 100);
		info.racePosition = place;
		info.carsDestroyed = stats.killCount;
		info.flipsDone = stats.flipCount;
		info.moneyPosition = raceDefinition.GetMoneyForPlace(place - 1);
		if (rule != SpecialRule.NoWeapon && rule != SpecialRule.BonusTrack)
			info.moneyCarDestroyed = stats.killCount * GlobalVars.moneyPerKill;
		info.moneyFlipsDone = stats.flipCount * GlobalVars.moneyPerFlip;
		if (rule != SpecialRule.BonusTrack)
			info.moneyCollected = stats.moneyBoxCount * GlobalVars.moneyPerItemCollected;
		info.isRunningAgainstBoss = raceDefinition.bossIndex >= 0;
		info.SmallCarsDestroyed = stats.moneyCarSmallCount;
		info.MediumCarsDestroyed = stats.moneyCarAverageCount;
		info.BigCarsDestroyed = stats.moneyCarBigCount;
	}
	
	/// <summary>
	/// Wins count toward the next boss and start again after a boss falls. BossToShow names the
	/// boss whose challenge the menu shows next: the first when the starting races run out, the
	/// following one after a boss is beaten.
	/// </summary>
	void SaveProgression(int place)
	{
		if (place == 1)
		{
			if (raceDefinition.bossIndex >= 0)
			{
				int beaten = Mathf.Max(ValteRixPlayerPrefs.GetInt("DefeatedBossCount", 0), raceDefinition.bossIndex + 1);
				ValteRixPlayerPrefs.SetInt("DefeatedBossCount", beaten);
				ValteRixPlayerPrefs.SetInt("RacesWon", 0);
				if (beaten < GlobalVars.bossCount)
				{
					ValteRixPlayerPrefs.SetInt("BossToShow", beaten);
				}
			}
			else
			{
				ValteRixPlayerPrefs.SetInt("RacesWon", ValteRixPlayerPrefs.GetInt("RacesWon", 0) + 1);
			}
		}
		
		int countdown = ValteRixPlayerPrefs.GetInt("StartCountdown", 3);
		if (countdown > 0)
		{
			ValteRixPlayerPrefs.SetInt("StartCountdown", countdown - 1);
			if (countdown == 1)
			{
				ValteRixPlayerPrefs.SetInt("BossToShow", 0);
			}
		}
		ValteRixPlayerPrefs.Save();
	}
	
	/// <summary>
	/// The results screen waits inactive in the race scene; waking it runs ResultGUI's Start.
	/// </summary>
	IEnumerator ShowResults()
	{
		yield return new WaitForSeconds(resultsDelay);
		ResultGUI results = FindAny<ResultGUI>();
		if (results != null)
		{
			results.gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Finds a component even on an inactive object.
	/// </summary>
	static T FindAny<T>() where T : Component
	{
		Object[] found = Resources.FindObjectsOfTypeAll(typeof(T));
		return (found.Length > 0) ? found[0] as T : null;
	}
}
