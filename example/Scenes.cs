using UnityEngine;

/// <summary>
/// What the engine's scene data would hold, built in code as the smallest object graph: the prefabs the
/// garage's CarInstantiator spawns from (one placeholder car shape, no art), the garage scene's objects and
/// the race scene's. Tests use it to build the same objects.
/// </summary>
public static class Scenes
{
	public const int TrackCount = 9;          // maps 0..8 (GameProgression picks levelIndex in 0..8)
	public const float StartX = 0f, FinishX = 300f;

	public static string SceneName(int levelIndex) { return "Track" + (levelIndex + 1); }

	public static bool IsRaceScene(string scene)
	{
		for (int i = 0; i < TrackCount; i++) if (scene == SceneName(i)) return true;
		return false;
	}

	static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static GameObject Sprite(GameObject parent, string name, float x = 0f, float y = 0f)
	{
		GameObject go = Child(parent, name, x, y);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<PackedSprite>();
		return go;
	}

	static Transform[] Options(GameObject parent, string prefix, int count)
	{
		Transform[] options = new Transform[count];
		for (int i = 0; i < count; i++) options[i] = Sprite(parent, prefix + i).transform;
		return options;
	}

	// ---- Prefabs (assets: no messages, kept across loads) ----

	/// <summary>
	/// The placeholder car. full = the showroom/whole car with its graphics (BodyGraphics/Back+Front, decal, strip
	/// and accessory options, wheel graphics); otherwise the empty car CarInstantiator fills from the full one.
	/// </summary>
	public static GameObject Car(bool full, DestructibleType type)
	{
		GameObject car = Host.Prefab(full ? "CarFull" : "CarEmpty");
		car.layer = Layers.Car;

		GameObject body = Child(car, "BodyGraphics");
		GameObject decals = Child(car, "Decals");
		GameObject strips = Child(car, "Strips");
		GameObject accessories = Child(car, "Accessories");
		GameObject wheels = Child(car, "Wheels");
		GameObject weapon = Child(car, "Weapon", 0.3f, 0.5f);
		Child(weapon, "Missile");
		GameObject particles = Child(car, "Particles", -1.6f, 0f);
		GameObject centerOfMass = Child(car, "CenterOfMass", 0f, -0.3f);

		car.AddComponent<Rigidbody>();
		BoxCollider box = car.AddComponent<BoxCollider>();
		box.size = new Vector3(3.2f, 0.8f, 1f);

		CarSetupNoTorque setup = car.AddComponent<CarSetupNoTorque>();
		setup.centerOfMass = centerOfMass.transform;
		setup.wheels = new SetupWheel[2];
		for (int i = 0; i < 2; i++)
		{
			setup.wheels[i] = new SetupWheel();
			setup.wheels[i].driveWheel = true;
		}

		CarControlNoTorque control = car.AddComponent<CarControlNoTorque>();
		car.AddComponent<CarInput>();
		car.AddComponent<Destructible>().type = type;
		car.AddComponent<CarStatsInRace>();
		car.AddComponent<PathPrediction>();

		control.boostParticleSystem = Child(particles, "Boost").AddComponent<ParticleEmitter>();
		control.boostParticleSystem.gameObject.AddComponent<ParticleAnimator>();
		control.boostParticleSystem2 = Child(particles, "Boost2").AddComponent<ParticleEmitter>();
		control.boostParticleSystem2.gameObject.AddComponent<ParticleAnimator>();
		control.smokeParticleSystem = Child(particles, "Smoke").AddComponent<ParticleEmitter>();
		foreach (ParticleEmitter e in new[] { control.boostParticleSystem, control.boostParticleSystem2, control.smokeParticleSystem })
			e.emit = false;

		if (full)
		{
			Sprite(body, "Back", -0.8f, 0f);
			Sprite(body, "Front", 0.8f, 0f);
			CarUseOne d = decals.AddComponent<CarUseOne>();
			d.canUseNone = true;
			d.index = -1;
			d.options = Options(decals, "Decal", 2);
			CarUseOne s = strips.AddComponent<CarUseOne>();
			s.canUseNone = true;
			s.index = -1;
			s.options = Options(strips, "Strip", 2);
			accessories.AddComponent<CarUseMask>().options = Options(accessories, "Accessory", 2);
			setup.wheels[0].wheelGraphic = Sprite(wheels, "WheelBack", -1.2f, -0.5f).transform;
			setup.wheels[1].wheelGraphic = Sprite(wheels, "WheelFront", 1.2f, -0.5f).transform;
			foreach (SetupWheel w in setup.wheels) w.wheelGraphic.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
		return car;
	}

	static T PrefabWith<T>(string name) where T : Component
	{
		return Host.Prefab(name).AddComponent<T>();
	}

	/// <summary>A gun: WeaponFire + FireSpread (tip child) firing the given projectile prefab.</summary>
	public static WeaponFire Gun(string name, Projectile projectile, bool special)
	{
		WeaponFire gun = PrefabWith<WeaponFire>(name);
		gun.specialWeapon = special;
		gun.cooldown = special ? 1f : 0.25f;
		FireSpread spread = gun.gameObject.AddComponent<FireSpread>();
		spread.weaponTip = Child(gun.gameObject, "Tip", -1f, 0f).transform;
		spread.prefab = projectile;
		spread.bulletCount = 1;
		spread.spreadAngle = 2f;
		return gun;
	}

	static SpeedUpgradeEntry[] SpeedTable(int car)
	{
		SpeedUpgradeEntry[] t = new SpeedUpgradeEntry[5];
		for (int i = 0; i < t.Length; i++)
			t[i] = new SpeedUpgradeEntry { topSpeed = 20f + car + 2f * i, topSpeedFullTorque = 6f, acceleration = 12f + i, cost = 500 * (i + 1) };
		return t;
	}

	static BoostUpgradeEntry[] BoostTable()
	{
		BoostUpgradeEntry[] t = new BoostUpgradeEntry[5];
		for (int i = 0; i < t.Length; i++)
			t[i] = new BoostUpgradeEntry { boostForce = 10f + 2f * i, boostDuration = 1f + 0.25f * i, cost = 400 * (i + 1) };
		return t;
	}

	static HealthUpgradeEntry[] ArmorTable(int car)
	{
		HealthUpgradeEntry[] t = new HealthUpgradeEntry[5];
		for (int i = 0; i < t.Length; i++)
			t[i] = new HealthUpgradeEntry { health = 100 + 10 * car + 25 * i, cost = 400 * (i + 1) };
		return t;
	}

	static CarInstantiatorData CarEntry(string description, GameObject empty, GameObject full, int car, int basePerformanceIndex)
	{
		CarInstantiatorData c = new CarInstantiatorData();
		c.description = description;
		c.emptyCar = empty;
		c.fullCar = full;
		c.colors = new[] { Color.red, Color.green, Color.blue };
		c.basePerformanceIndex = basePerformanceIndex;
		c.speedUpgradeTable = SpeedTable(car);
		c.boostUpgradeTable = BoostTable();
		c.armorUpgradeTable = ArmorTable(car);
		return c;
	}

	// ---- Garage scene ----

	/// <summary>
	/// The persistent CarInstantiatorHolder with its CarInstantiator: 13 cars (0-7 regular, 8-10 bosses, 11 the
	/// social car, the last one never used), 3 money cars, 1 wheel, 4 weapons, the special missile, the player's
	/// sound and the shadow. A holder kept from an earlier build is reused (the game keeps only the first).
	/// </summary>
	public static CarInstantiator CarInstantiator()
	{
		CarInstantiatorHolder kept = (CarInstantiatorHolder)Object.FindObjectOfType(typeof(CarInstantiatorHolder));
		if (kept != null) return kept.holder;

		GameObject go = new GameObject("CarInstantiatorHolder");
		CarInstantiatorHolder holder = go.AddComponent<CarInstantiatorHolder>();
		CarInstantiator ci = go.AddComponent<CarInstantiator>();
		holder.holder = ci;
		ci.accessoryCost = 300; ci.decalCost = 200; ci.stripCost = 200; ci.wheelCost = 250; ci.colorCost = 100;

		GameObject empty = Car(false, DestructibleType.Normal), full = Car(true, DestructibleType.Normal);
		ci.cars = new CarInstantiatorData[13];
		for (int i = 0; i < ci.cars.Length; i++)
			ci.cars[i] = CarEntry("Car " + i, empty, full, i, 100 + 20 * i);

		DestructibleType[] moneyTypes = { DestructibleType.MoneyCarSmall, DestructibleType.MoneyCarAverage, DestructibleType.MoneyCarBig };
		ci.moneyCars = new CarInstantiatorData[moneyTypes.Length];
		for (int i = 0; i < moneyTypes.Length; i++)
			ci.moneyCars[i] = CarEntry("Money car " + i, Car(false, moneyTypes[i]), Car(true, moneyTypes[i]), i, 100 + 30 * i);

		GameObject wheel = Host.Prefab("Wheel");
		wheel.AddComponent<MeshRenderer>();
		ci.wheels = new[] { wheel.transform };

		Bullet bullet = PrefabWith<Bullet>("Bullet");
		bullet.launchSpeed = new Vector3(60f, 0f, 0f);
		bullet.damage = 5;
		WeaponFire gun = Gun("Gun", bullet, false);
		ci.weapons = new WeaponData[4];
		for (int i = 0; i < ci.weapons.Length; i++)
			ci.weapons[i] = new WeaponData { description = "Weapon " + i, weapon = gun, basePerformanceIndex = 10 * i, baseAmmo = 20 + 5 * i, baseDamage = 5 + 2 * i, purchaseCost = 1000 * i, upgradeCost = 300 };
		ci.specialWeapon = Gun("Missiles", bullet, true);

		ci.playerSoundPrefab = PrefabWith<PlayerSoundController>("PlayerSound");
		PlayerSoundController sound = ci.playerSoundPrefab;
		sound.nitroInitSound = AudioClip.Create("NitroInit", 0.5f);
		sound.nitroLoopSound = AudioClip.Create("NitroLoop", 1f);
		sound.engineStartSound = AudioClip.Create("EngineStart", 1f);
		sound.engineSound = AudioClip.Create("Engine", 1f);
		sound.flipSound = AudioClip.Create("Flip", 0.5f);

		GameObject shadow = Host.Prefab("Shadow");
		shadow.AddComponent<MeshRenderer>();
		shadow.AddComponent<PackedSprite>();
		shadow.AddComponent<CarShadow>();
		ci.shadowPrefab = shadow.transform;
		return ci;
	}

	static RaceDefinition Race(string name, int difficulty, int firstPlaceMoney, EnemyCarConfig[] enemies)
	{
		RaceDefinition race = PrefabWith<RaceDefinition>(name);
		race.difficultyLevel = difficulty;
		race.firstPlaceMoney = firstPlaceMoney;
		race.enemies = enemies;
		return race;
	}

	static EnemyCarConfig Enemy(string name, int performanceOffset)
	{
		return new EnemyCarConfig { name = name, randomConfigPerformanceOffset = performanceOffset, fixedConfig = new CarData() };
	}

	/// <summary>
	/// The garage's GameProgression: 9 tracks, 3 story (boss) races and 3 random races of 3 rivals each.
	/// </summary>
	public static GameProgression GameProgression()
	{
		GameProgression gp = new GameObject("GameProgression").AddComponent<GameProgression>();
		gp.tracks = new TrackInfo[TrackCount];
		for (int i = 0; i < TrackCount; i++)
			gp.tracks[i] = new TrackInfo { name = "Track " + (i + 1), sceneName = SceneName(i) };

		gp.storyRaces = new RaceDefinition[3];
		for (int b = 0; b < gp.storyRaces.Length; b++)
		{
			EnemyCarConfig boss = Enemy("Boss " + b, 0);
			boss.isBoss = true;
			boss.useRandomCarConfig = false;
			boss.fixedConfig = new CarData { carIndex = 8 + b, weaponIndex = b, speedUpgradeLevel = 2, boostUpgradeLevel = 2, armorUpgradeLevel = 4 };
			gp.storyRaces[b] = Race("BossRace" + b, 3, 3000 + 1000 * b, new[] { boss, Enemy("Rival A", 0), Enemy("Rival B", 10) });
			gp.storyRaces[b].racesWonRequired = 3 + 2 * b;
		}

		gp.randomRaces = new RaceDefinition[3];
		for (int r = 0; r < gp.randomRaces.Length; r++)
			gp.randomRaces[r] = Race("Race" + r, r + 1, 1000 + 500 * r,
				new[] { Enemy("Rival A", -10), Enemy("Rival B", 0), Enemy("Rival C", 10 * r) });
		return gp;
	}

	/// <summary>The persistent RaceSettings (the one kept from an earlier build if there is one).</summary>
	public static RaceSettings RaceSettings()
	{
		if (global::RaceSettings.Instance != null) return global::RaceSettings.Instance;
		return new GameObject("RaceSettings").AddComponent<RaceSettings>();
	}

	/// <summary>
	/// Car i's used parts as the garage reads them from the save (GarageGUI.LoadUsedParts): a new save gives car i
	/// its initial colour, upgrade levels 0, wheel 0 and no decal, strip or weapon.
	/// </summary>
	public static CarData SavedCar(CarInstantiator ci, int i)
	{
		CarData[] used = Serialization.LoadCarData();
		if (i < used.Length) return used[i].Clone();
		return new CarData { carIndex = i, speedUpgradeLevel = 0, boostUpgradeLevel = 0, armorUpgradeLevel = 0, colorIndex = ci.GetCar(i).initialColor };
	}

	/// <summary>
	/// The car a stage button starts a race with (StageButton.onClick): the current car with the current weapon
	/// and its level; FixedCar takes the rule's car instead, FixedWeapon the rule's weapon at its saved level,
	/// NoWeapon no weapon (-2).
	/// </summary>
	public static CarData StageCar(CarInstantiator ci, RaceDefinition race)
	{
		int current = ci.MapGarageIndex(ValteRixPlayerPrefs.GetInt("CurrentCar", 0));
		CarData car = SavedCar(ci, race.specialRule == SpecialRule.FixedCar ? race.specialRuleIndex : current);
		car.weaponIndex = ValteRixPlayerPrefs.GetInt("CurrentWeapon", 0);
		if (race.specialRule == SpecialRule.FixedWeapon) car.weaponIndex = race.specialRuleIndex;
		car.weaponLevel = ValteRixPlayerPrefs.GetInt("WeaponLevel" + car.weaponIndex);
		if (race.specialRule == SpecialRule.NoWeapon)
		{
			car.weaponIndex = -2;
			car.weaponLevel = 0;
		}
		return car;
	}

	/// <summary>The garage's car-owned bit mask as GoButton builds it (a new save owns car 0 only).</summary>
	public static int OwnedCarsMask(CarInstantiator ci)
	{
		CarOwnedData[] owned = Serialization.LoadCarOwnedData();
		int mask = 0;
		for (int i = 0; i < ci.carCount; i++)
			if (i < owned.Length ? owned[i].isCarOwned : i == 0) mask |= 1 << (i & 0x1f);
		return mask;
	}

	// ---- Race scene ----

	static GameObject Message(string name) { return Host.Prefab(name); }

	static GameObject[] Messages(string prefix, int count)
	{
		GameObject[] m = new GameObject[count];
		for (int i = 0; i < count; i++) m[i] = Message(prefix + (i + 1));
		return m;
	}

	// A button scheme's object: BottomOffset with the named buttons, TopOffset with the pause button.
	static GameObject InputScheme(string name, params string[] buttons)
	{
		GameObject scheme = new GameObject(name);
		GameObject bottom = Child(scheme, "BottomOffset");
		foreach (string b in buttons) Child(bottom, b).AddComponent<UIButton>();
		Child(Child(scheme, "TopOffset"), "PauseButton").AddComponent<UIButton>();
		return scheme;
	}

	/// <summary>
	/// The race scene (any track): a flat ground on the Floor layer from before the start to past the finish,
	/// the finish line carrying SinglePlayerRaceControl (its x is the finish, startPosition the start) and
	/// Finish, the main camera with CameraControl, MessageDisplay, RaceTime, Director with recorded TrackData,
	/// both input schemes (InputConfig1 buttons, InputConfig2 tilt) and BGMControl.
	/// </summary>
	public static SinglePlayerRaceControl RaceScene()
	{
		GameObject ground = new GameObject("Ground");
		ground.layer = Layers.Floor;
		ground.transform.position = new Vector3((StartX + FinishX) / 2f, -5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(FinishX - StartX + 400f, 10f, 20f);

		GameObject finish = new GameObject("FinishLine");
		finish.transform.position = new Vector3(FinishX, 0f, 0f);
		finish.AddComponent<ParticleEmitter>().emit = false;
		finish.AddComponent<Finish>();
		SinglePlayerRaceControl race = finish.AddComponent<SinglePlayerRaceControl>();
		race.startPosition = new Vector3(StartX, 1.2f, 0f);
		GameObject marker = Host.Prefab("PredictionMarker");
		marker.AddComponent<MeshRenderer>();
		race.predictionMarker = marker.transform;

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraControl>().finish = finish.transform;

		MessageDisplay messages = new GameObject("MessageDisplay").AddComponent<MessageDisplay>();
		messages.countdown = Message("Countdown");
		messages.placePrefabs = Messages("Place", 8);
		messages.flipPrefabs = Messages("Flip", 3);
		messages.deathPrefabs = Messages("Death", 1);
		messages.badLandPrefabs = Messages("BadLand", 1);
		messages.killPrefabs = Messages("Kill", 2);
		messages.multikillPrefab = Message("Multikill");
		messages.finishWin = AudioClip.Create("FinishWin", 2f);
		messages.finishNormal = AudioClip.Create("FinishNormal", 2f);

		new GameObject("RaceTime").AddComponent<RaceTime>();

		// Rivals out of the player's range replay this recording: one sample a second at 20 m/s.
		GameObject director = new GameObject("Director");
		Director d = director.AddComponent<Director>();
		d.inverseDefaultSpeed = d.inverseDefaultSpeedNitro = d.inverseDefaultNoWeapon = 0.05f;
		d.trackData = director.AddComponent<TrackData>();
		TrackSlice slice = Child(director, "Slice").AddComponent<TrackSlice>();
		slice.points = new TrackPoint[(int)((FinishX - StartX) / 20f) + 20];
		for (int i = 0; i < slice.points.Length; i++)
			slice.points[i] = new TrackPoint { position = new Vector2(StartX + 20f * i, 1.2f), velocity = new Vector2(20f, 0f) };
		d.trackData.slices = new[] { slice };

		InputScheme("InputConfig1", "BreakButton", "ShootButton", "CWArrow", "CCWArrow").AddComponent<InputConfig1>();
		InputScheme("InputConfig2", "ShootButton", "BreakButton").AddComponent<InputConfig2>();

		BGMControl bgm = new GameObject("BGM Control").AddComponent<BGMControl>();
		bgm.music = AudioClip.Create("Music", 60f);
		bgm.racingEnd = AudioClip.Create("RacingEnd", 10f);
		return race;
	}
}
