/*
 * Exercises weapons, projectiles, damage and kill credit, shields, item boxes, track objects and
 * the object pool. Some tests run inside a full race brought to its start by Race; others use bare
 * objects made by Box and Target. Race creates the garage objects and lets a test change prefabs
 * through its callback before the first frame. It then generates one race with the chosen rule and
 * loads it through the loading screen, and the scene loader builds the race scene whenever a race
 * scene name is requested. Target makes a kinematic box on the car layer with Destructible and
 * CarStatsInRace, which the shots damage and credit.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class WeaponTests : GameTest
{
	// The garage's objects (prefabs changed by `prefabs` first), then a race of this rule loaded and run to its start.
	static SinglePlayerRaceControl Race(SpecialRule rule, Action<CarInstantiator> prefabs = null)
	{
		// Only race scene names build a race; any other load requested during setup is ignored.
		Host.SceneLoader = scene => { if (Scenes.IsRaceScene(scene)) Scenes.RaceScene(); };
		CarInstantiator ci = Scenes.CarInstantiator();
		GameProgression gp = Scenes.GameProgression();
		Scenes.RaceSettings();
		// The callback runs before the first frame, so its prefab changes are in place when the
		// race objects are made.
		if (prefabs != null) prefabs(ci);
		Host.Frame();
		RaceDefinition race = gp.GenerateLevels(0, 0, 1, 1)[0];
		race.specialRule = rule;
		LoadScreen.LoadUsingLoadingScreen(gp.SetupRace(Scenes.StageCar(ci, race), race));
		// Waits up to 300 frames for the race to exist and run; if it never does, null is returned
		// and the test fails on first use.
		for (int i = 0; i < 300 && (SinglePlayerRaceControl.instance == null || !SinglePlayerRaceControl.instance.IsRunning()); i++) Host.Frame();
		return SinglePlayerRaceControl.instance;
	}

	static GameObject Box(string name, int layer, Vector3 position, bool trigger)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = position;
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// Targets are kinematic, so hits do not push them.
	/// </summary>
	static GameObject Target(string name, float x, float y, DestructibleType type)
	{
		GameObject go = Box(name, Layers.Car, new Vector3(x, y, 0), false);
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<Destructible>().type = type;
		go.AddComponent<CarStatsInRace>();
		return go;
	}

	static UIButton ShootButton() { return GameObject.Find("InputConfig1/BottomOffset/ShootButton").GetComponent<UIButton>(); }

	[Fact]
	public void ShootButtonFiresTheSpecialWeaponUntilEmptyThenTheGunUntilItClicks()
	{
		AudioClip empty = AudioClip.Create("Empty", 10f);
		// One consumable missile pack gives a special weapon of 5 shots, which is selected first.
		ValteRixPlayerPrefs.SetInt("ConsumableMissiles", 1);
		SinglePlayerRaceControl race = Race(SpecialRule.None, ci =>
		{
			ci.weapons[0].weapon.gameObject.AddComponent<AudioSource>();
			ci.weapons[0].weapon.noAmmoClip = empty;
		});
		CarUseOne chooser = race.GetPlayerCar().transform.FindChild("Weapon").GetComponent<CarUseOne>();
		WeaponFire gun = chooser.GetOption(0).GetComponent<WeaponFire>(), special = chooser.GetOption(1).GetComponent<WeaponFire>();
		Assert.Same(special.transform, chooser.GetSelected());
		Assert.Equal(5, special.GetCurrentAmmo());

		// While Shoot is held, the special fires at once (5 to 4) and again only after about a
		// second (still 4 at 0.9 s, 3 at 1.1 s), and it is empty three seconds later. The special
		// is then deactivated and the 20-round gun takes over, dropping to 19 after 0.3 s and to 0
		// within five seconds.
		Host.Press(ShootButton());
		Host.Frame();
		Assert.Equal(4, special.GetCurrentAmmo());
		Host.RunSeconds(0.9f);
		Assert.Equal(4, special.GetCurrentAmmo());
		Host.RunSeconds(0.2f);
		Assert.Equal(3, special.GetCurrentAmmo());
		Host.RunSeconds(3f);
		Assert.Equal(0, special.GetCurrentAmmo());
		Assert.Same(gun.transform, chooser.GetSelected());
		Assert.False(special.gameObject.active);
		Assert.Equal(20, gun.GetCurrentAmmo());
		Host.RunSeconds(0.3f);
		Assert.Equal(19, gun.GetCurrentAmmo());
		Host.RunSeconds(5f);
		Assert.Equal(0, gun.GetCurrentAmmo());
		// After that, the gun plays its noAmmoClip in at least one of the next 15 frames.
		Assert.Contains(true, Enumerable.Range(0, 15).Select(_ => { Host.Frame(); return gun.audio.isPlaying && gun.audio.clip == empty; }).ToList());
	}

	static Projectile Shell(Type kind)
	{
		// The prefab is named after the projectile type and launched at 20 along x. Missiles also
		// get a rigidbody without gravity and a trigger collider.
		Projectile shell = (Projectile)Host.Prefab(kind.Name).AddComponent(kind);
		shell.launchSpeed = new Vector3(20, 0, 0);
		if (shell is Missile)
		{
			shell.gameObject.AddComponent<Rigidbody>().useGravity = false;
			shell.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		}
		return shell;
	}

	[Theory]
	[InlineData(typeof(Bullet))]
	[InlineData(typeof(Missile))]
	[InlineData(typeof(Missile2))]
	public void AShotWhoseShooterIsGoneByTheHitSparesARivalAndIsSpent(Type kind)
	{
		GameObject shooter = Target("Shooter", 0, 0, DestructibleType.Normal);
		GameObject target = Target("Target", 15, 0, DestructibleType.Normal);
		// The shot starts at (2,0,0) towards the target 15 units along x. Because the shooter is
		// destroyed in the same frame, the shell does no damage on arrival: the target stays at
		// 10, and the shell is still removed.
		Shell(kind).Fire(7, new Vector3(2, 0, 0), Quaternion.identity, shooter);
		Object.Destroy(shooter);
		Host.RunSeconds(2f);

		Assert.Equal(10, target.GetComponent<Destructible>().currentLife);
		Assert.Empty(Object.FindObjectsOfType(kind));
	}

	[Theory]
	[InlineData(typeof(Bullet))]
	[InlineData(typeof(InstantBullet))]
	[InlineData(typeof(Missile))]
	[InlineData(typeof(HomingMissile))]
	public void EachProjectileKindReachesItsTarget(Type kind)
	{
		GameObject shooter = Target("Shooter", 0, 0, DestructibleType.Player);
		// The homing target is raised 4 units, so only steering reaches it. Activation after 0.2 s
		// at speed 20 with a turn limit of 3 rad/s lets the missile get there within the two
		// seconds.
		GameObject target = Target("Target", 15, kind == typeof(HomingMissile) ? 4 : 0, DestructibleType.Normal);
		SinglePlayerRaceControl race = new GameObject("Race").AddComponent<SinglePlayerRaceControl>();
		race.enabled = false;
		// A disabled race control lists the two cars, the player shooter and the target.
		race.cars = new[] { shooter, target };
		Projectile shell = Shell(kind);
		HomingMissile homing = shell as HomingMissile;
		if (homing != null)
		{
			homing.timeToActivate = 0.2f;
			homing.speedBeforeActivation = homing.speedAfterActivation = 20;
			homing.maxRadiansPerSecond = 3;
		}

		shell.Fire(7, new Vector3(2, 0, 0), Quaternion.identity, shooter);
		Host.RunSeconds(2f);

		// Each kind deals its 7 damage once (10 - 7 = 3), and no projectile of that kind is left
		// afterwards.
		Assert.Equal(3, target.GetComponent<Destructible>().currentLife);
		Assert.Empty(Object.FindObjectsOfType(kind));
	}

	static Lockon[] Markers(bool visible, Color color, Vector3 at)
	{
		// Picks Lockon markers by renderer visibility. A visible marker must also have the given
		// colour and lie within 0.1 of at, which is a squared distance under 0.01.
		return Object.FindObjectsOfType(typeof(Lockon)).Cast<Lockon>().Where(m => m.GetComponentInChildren<Renderer>().enabled == visible
			&& (!visible || (m.GetComponentInChildren<PackedSprite>().color.Equals(color) && (m.transform.position - at).sqrMagnitude < 0.01f))).ToArray();
	}

	[Fact]
	public void TurretLocksOnTheNearestCarInItsConeAfterTheLockingTimeAndMarksIt()
	{
		// The lockon prefab gets an animation and a single sprite child, whose renderer and colour
		// Markers inspects.
		Lockon marker = Host.Prefab("Lockon").AddComponent<Lockon>();
		marker.lockonAnimation = marker.gameObject.AddComponent<Animation>();
		GameObject sprite = new GameObject("Sprite");
		sprite.transform.parent = marker.transform;
		sprite.AddComponent<MeshRenderer>();
		sprite.AddComponent<PackedSprite>();
		SinglePlayerRaceControl race = Race(SpecialRule.None, ci =>
		{
			AutoAim aim = ci.weapons[0].weapon.gameObject.AddComponent<AutoAim>();
			aim.lockonPrefab = marker;
			aim.lockingTime = 0.5f;
		});
		GameObject player = race.GetPlayerCar();
		// The nearest rival is made kinematic along with the player and placed 10 ahead and 4
		// above it.
		Transform nearest = race.cars.Skip(1).OrderBy(c => (c.transform.position - player.transform.position).sqrMagnitude).First().transform;
		foreach (GameObject car in new[] { player, nearest.gameObject }) car.rigidbody.isKinematic = true;
		nearest.position = player.transform.position + new Vector3(10, 4, 0);
		AutoAim turret = player.GetComponentInChildren<AutoAim>();

		// After 0.2 s the turret is locking onto that car but not yet locked, is already turning
		// towards it, and marks it green. After 0.6 s, past the 0.5 s lockingTime, it is locked,
		// aimed at 19 to 21 degrees, and the marker is red.
		Host.RunSeconds(0.2f);
		Assert.Same(nearest, turret.lockingTarget);
		Assert.Null(turret.currentTarget);
		Assert.InRange(turret.transform.localEulerAngles.z, 1f, 21f);
		Assert.Single(Markers(true, Color.green, nearest.position));
		Host.RunSeconds(0.4f);
		Assert.Same(nearest, turret.currentTarget);
		Assert.InRange(turret.transform.localEulerAngles.z, 19f, 21f);
		Assert.Single(Markers(true, Color.red, nearest.position));
	}

	[Fact]
	public void OnlyHitsFromOrOnThePlayerCountAndTheFinishingHitCreditsTheKillByKind()
	{
		GameObject player = Target("Player", 0, 0, DestructibleType.Player);
		GameObject rival = Target("Rival", 0, 5, DestructibleType.Normal);
		GameObject other = Target("Other", 10, 5, DestructibleType.Normal);
		GameObject money = Target("MoneyCar", 10, 0, DestructibleType.MoneyCarBig);
		InstantBullet shot = Host.Prefab("Shot").AddComponent<InstantBullet>();

		// A rival's shot at Other and a shot from a non-car shooter do nothing, so Other stays at
		// 10. A rival's hit on the player does count: 10 - 7 = 3.
		shot.Fire(7, new Vector3(2, 5, 0), Quaternion.identity, rival);
		shot.Fire(7, new Vector3(2, 5, 0), Quaternion.identity, new GameObject("Turret"));
		Assert.Equal(10, other.GetComponent<Destructible>().currentLife);
		shot.Fire(7, new Vector3(0, 3, 0), Quaternion.Euler(0, 0, -90), rival);
		Assert.Equal(3, player.GetComponent<Destructible>().currentLife);
		// The player fires two shots at the big money car. The first takes 7 and credits nothing;
		// the second finishes it and credits one big money car, not a kill.
		shot.Fire(7, new Vector3(2, 0, 0), Quaternion.identity, player);
		Assert.Equal(0, player.GetComponent<CarStatsInRace>().moneyCarBigCount);
		shot.Fire(7, new Vector3(2, 0, 0), Quaternion.identity, player);
		// A hit on the wreck credits nothing more.
		shot.Fire(7, new Vector3(2, 0, 0), Quaternion.identity, player);
		CarStatsInRace stats = player.GetComponent<CarStatsInRace>();
		Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { stats.killCount, stats.moneyCarSmallCount, stats.moneyCarAverageCount, stats.moneyCarBigCount });
	}

	[Fact]
	public void PlayersKillingShotCountsTheKillAndTheCarExplodesAndBreaksUp()
	{
		// The blast prefab is pooled two deep, and the wreck prefab has a rigidbody so the spawned
		// wreck can be found afterwards.
		GameObject blast = Host.Prefab("Blast");
		blast.AddComponent<ParticleEmitter>();
		blast.AddComponent<EmitAndDeactivateIn>();
		GameObject wreck = Host.Prefab("Wreck");
		wreck.AddComponent<Rigidbody>();
		SinglePlayerRaceControl race = Race(SpecialRule.None, ci =>
		{
			GameObject car = ci.cars[0].emptyCar;
			CarControlNoTorque control = car.GetComponent<CarControlNoTorque>();
			control.explosionPrefab = blast.transform;
			control.explodedPrefab = wreck;
			GameObject part = new GameObject("Bumper");
			part.transform.parent = car.transform;
			part.AddComponent<BoxCollider>().enabled = false;
			car.AddComponent<CarFallingParts>().parts = new[] { part };
			FireSpread spread = ci.weapons[0].weapon.GetComponent<FireSpread>();
			// A spread of zero and a moved weapon tip set where the gun's shots go. The first
			// rival found damaged is taken as the hit.
			spread.spreadAngle = 0;
			spread.weaponTip.localPosition = new Vector3(-1, -0.3f, 0);
		});
		ObjectPool pool = new GameObject("Pool").AddComponent<ObjectPool>();
		pool.pools = new[] { new PoolDescription { prefab = blast, poolSize = 2 } };
		GameObject player = race.GetPlayerCar();
		Host.Press(ShootButton());
		GameObject hit = null;
		for (int i = 0; i < 90 && hit == null; i++)
		{
			Host.Frame();
			// Shoot is held for up to 90 frames, until any rival's life drops below full.
			hit = race.cars.Skip(1).FirstOrDefault(c => c.GetComponent<Destructible>().GetRelativeLife() < 1);
		}
		Destructible life = hit.GetComponent<Destructible>();
		// One shot takes 5, and the bumper stays on until the life is lowered further.
		Assert.Equal(life.maxLife - 5, life.currentLife);
		Assert.NotNull(hit.transform.FindChild("Bumper"));
		// ChangeLife adds its argument, so 5 - currentLife brings the life to exactly 5; the
		// bumper falls off within a frame.
		life.ChangeLife(5 - life.currentLife);
		Host.Frame();
		Assert.Null(hit.transform.FindChild("Bumper"));
		// Shooting continues for up to 30 frames until the rival dies. The kill goes to the
		// player, one pooled blast is active and one wreck is spawned.
		for (int i = 0; i < 30 && hit.GetComponent<CarStatsInRace>().deathCount == 0; i++) Host.Frame();
		Host.Release(ShootButton());

		Assert.Equal(1, hit.GetComponent<CarStatsInRace>().deathCount);
		Assert.Equal(1, player.GetComponent<CarStatsInRace>().killCount);
		Assert.Single(pool.GetComponentsInChildren<EmitAndDeactivateIn>(), e => e.gameObject.active);
		Assert.Single(Object.FindObjectsOfType(typeof(Rigidbody)), b => b.name == "Wreck(Clone)");
	}

	[Fact]
	public void ShieldTintsThePlayersCarUntilItsLifeIsBackToNormal()
	{
		// This is the shield tint; the shield consumable makes the starting life four times
		// maxLife.
		Color tint = new Color32(0x00, 0x00, 0x4c, 0xff);
		ValteRixPlayerPrefs.SetInt("ConsumableShield", 1);
		SinglePlayerRaceControl race = Race(SpecialRule.None, ci =>
		{
			foreach (PackedSprite s in ci.cars[0].fullCar.transform.FindChild("BodyGraphics").GetComponentsInChildren<PackedSprite>())
				s.renderer.material = new Material { name = "HSVCarAtlas" };
			GameObject shield = Host.Prefab("Shield");
			shield.AddComponent<CarShieldCheck>();
			ci.cars[0].emptyCar.GetComponent<CarControlNoTorque>().shieldPrefab = shield;
		});
		Destructible life = race.GetPlayerCar().GetComponent<Destructible>();
		PackedSprite[] body = race.GetPlayerCar().transform.FindChild("BodyGraphics").GetComponentsInChildren<PackedSprite>();
		Assert.Equal(4 * life.maxLife, life.currentLife);
		Assert.All(body, s => Assert.Equal(tint, s.color));
		// Removing three times maxLife brings the life back to maxLife. On the next frame the tint
		// is gone and the shield object is deactivated.
		life.ChangeLife(-3 * life.maxLife);
		Host.Frame();
		Assert.All(body, s => Assert.NotEqual(tint, s.color));
		Assert.False(race.GetPlayerCar().GetComponentsInChildren<CarShieldCheck>(true)[0].gameObject.active);
	}

	[Theory]
	[InlineData(SpecialRule.NoWeapon)]
	[InlineData(SpecialRule.BonusTrack)]
	public void ItemBoxGivesThePlayerWhatTheRaceRuleAllowsOncePerCar(SpecialRule rule)
	{
		GameObject player = Race(rule).GetPlayerCar();
		// The HUD icon starts hidden and must show once the box is picked up.
		GameObject hud = new GameObject("item_box_HUD");
		hud.AddComponent<MeshRenderer>().enabled = false;
		hud.AddComponent<ConstantRotation>();
		GameObject box = Box("ItemBox", Layers.Items, player.transform.position, true);
		box.AddComponent<CollectOnceEach>();
		box.AddComponent<ItemBox>();
		WeaponFire gun = player.GetComponentInChildren<WeaponFire>();
		// The gun, when there is one, is emptied so a refill shows.
		if (gun != null) gun.SetCurrentAmmo(0);
		Host.Frame();
		Assert.True(hud.renderer.enabled);
		// In each of two passes, the box is moved 20 up and back, leaving and re-entering, yet the
		// counts do not change. NoWeapon gives one money box and leaves the icon unturned;
		// BonusTrack gives four rounds and turns the icon to 270 degrees.
		for (int pass = 0; pass < 2; pass++)
		{
			Host.RunSeconds(2.1f);
			Assert.Equal(rule == SpecialRule.NoWeapon ? 1 : 0, player.GetComponent<CarStatsInRace>().moneyBoxCount);
			Assert.Equal(rule == SpecialRule.NoWeapon ? 0 : 4, gun == null ? 0 : gun.GetCurrentAmmo());
			Assert.Equal(rule == SpecialRule.NoWeapon ? 0 : 270, hud.transform.eulerAngles.y, 1);
			box.transform.position = player.transform.position + Vector3.up * 20;
			Host.Frame();
			box.transform.position = player.transform.position;
			Host.Frame();
		}
		// After the pickups the icon is hidden again.
		Assert.False(hud.renderer.enabled);
	}

	[Fact]
	public void TrackObjectsReactToTheCarsAsTheirCodeSays()
	{
		SinglePlayerRaceControl race = Race(SpecialRule.None);
		GameObject player = race.GetPlayerCar();
		Host.RunSeconds(1f);
		GameObject crows = new GameObject("Crows");
		crows.AddComponent<ParticleEmitter>();
		// The crows start emitting only when the player drives through them, not when a rival
		// does.
		foreach (GameObject car in new[] { race.cars[1], player })
		{
			Box("Crows", 0, car.transform.position, true).AddComponent<CrowCollision>().Corvos = crows;
			Host.Frame();
			Assert.Equal(car == player, crows.particleEmitter.enabled);
		}

		// A wide boost zone over the player with minSpeed 100 raises the player's x velocity by
		// more than 10 within 0.2 s. The zone is destroyed before the bridge is built.
		GameObject zone = Box("Boost", Layers.InvisibleBoost, player.transform.position, true);
		((BoxCollider)zone.collider).size = new Vector3(20, 5, 5);
		zone.AddComponent<InvisibleBoost>().boostPower = 100;
		zone.GetComponent<InvisibleBoost>().minSpeed = 100;
		float speed = player.rigidbody.velocity.x;
		Host.RunSeconds(0.2f);
		Assert.True(player.rigidbody.velocity.x > speed + 10);
		UnityEngine.Object.Destroy(zone);

		GameObject bridge = Box("Bridge", Layers.Objects, player.transform.position, true);
		// Over two frames, the bridge's speed reducer pushes the player back to a negative x
		// velocity. The bridge disables its collider, shows the first two of four options on each
		// part, and spawns two blasts.
		bridge.AddComponent<SpeedReducer>().appliedForce = 200000;
		bridge.AddComponent<Bridge>().explosao = Host.Prefab("BridgeBlast");
		foreach (int side in new[] { -1, 1 })
		{
			GameObject part = new GameObject(side < 0 ? "LeftBridge" : "RightBridge");
			part.transform.parent = bridge.transform;
			part.transform.localPosition = new Vector3(2 * side, side, 0);
			part.AddComponent<BridgePart>().options = Enumerable.Range(0, 4).Select(i => Box("Option", 0, Vector3.zero, true).AddComponent<MeshRenderer>().transform).ToArray();
		}
		Host.RunFrames(2);
		Assert.True(player.rigidbody.velocity.x < 0);
		Assert.False(bridge.collider.enabled);
		Assert.All(bridge.GetComponentsInChildren<BridgePart>(), p => Assert.Equal(new[] { true, true, false, false }, p.options.Select(o => o.renderer.enabled)));
		Assert.Equal(2, Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "BridgeBlast(Clone)"));

		// A solid door is destroyed on contact and leaves its blast behind; Unity's == makes the
		// destroyed door equal null.
		GameObject door = Box("Door", Layers.Objects, player.transform.position, false);
		door.AddComponent<DoorCollision>().explosao = Host.Prefab("DoorBlast");
		Host.Frame();
		Assert.True(door == null);
		Assert.NotNull(GameObject.Find("DoorBlast(Clone)"));

		// On a 4:3 screen the camera keeps its zoom while it shakes over the wreck.
		Host.SetScreen(800, 600);
		Host.RunFrames(2);
		float zoom = Camera.main.orthographicSize;
		// A roof attached to the player with DestroyOnTouch kills the player once. The checkpoint
		// around it respawns the player at x 50, and the camera size stays within 2% of its
		// earlier value.
		GameObject roof = Box("Roof", 0, new Vector3(player.transform.position.x, 0, 0), false);
		roof.transform.parent = player.transform;
		roof.AddComponent<DestroyOnTouch>();
		Box("CheckPoint", Layers.CheckPointAreas, player.transform.position, true).AddComponent<CheckPointArea>().respawnPosition = new Vector3(50, 3, 0);
		Host.Frame();
		Assert.Equal(1, player.GetComponent<CarStatsInRace>().deathCount);
		Assert.Equal(50, player.transform.position.x);
		Host.Frame();
		Assert.InRange(Camera.main.orthographicSize / zoom, 0.98f, 1.02f);
	}

	[Fact]
	public void PoolHandsOutItsFreeCopiesAndTakesThemBackWhenTheBurstIsOver()
	{
		GameObject spark = Host.Prefab("Spark");
		// A maxEnergy of 0.5 means each burst is over before 0.6 s, when the copy is deactivated
		// and returned to the pool.
		spark.AddComponent<ParticleEmitter>().maxEnergy = 0.5f;
		spark.AddComponent<EmitAndDeactivateIn>();
		ObjectPool pool = new GameObject("Pool").AddComponent<ObjectPool>();
		pool.pools = new[] { new PoolDescription { prefab = spark, poolSize = 2 } };
		Host.Frame();
		// The pool creates its two copies up front, as inactive children of itself.
		Assert.Equal(2, pool.transform.childCount);
		Assert.DoesNotContain(pool.pools[0].pool, c => c.active);
		int bursts = pool.pools[0].pool[0].particleEmitter.emitCount;

		// Create hands out the free copies in order at the given position, and each one emits a
		// burst. With both copies in use, it returns null rather than growing the pool.
		GameObject first = ObjectPool.Create(spark, new Vector3(1, 2, 0));
		GameObject second = ObjectPool.Create(spark, Vector3.zero);
		Assert.Equal(new[] { first, second }, pool.pools[0].pool);
		Assert.Equal(1, first.transform.position.x);
		Assert.Null(ObjectPool.Create(spark, Vector3.zero));
		Assert.Equal(bursts + 1, first.particleEmitter.emitCount);
		Host.RunSeconds(0.6f);
		Assert.False(first.active || second.active);
		// The first copy to come back is handed out again and emits a second burst.
		Assert.Same(first, ObjectPool.Create(spark, Vector3.zero));
		Assert.Equal(bursts + 2, first.particleEmitter.emitCount);
	}
}
