/*
 * Builds the main menu and the race scene from plain objects and checks several areas. These
 * include menu start-up and screens, hardware keys in menu and garage, the pause menu, the race
 * HUD, the message queue, popups and audio. MainMenu and Race register builders on
 * Host.SceneLoader, so a load of a matching name rebuilds the scene. Static flags such as the
 * start-up ones and AddCoins.ongoingTransaction outlive a test, so tests reset them themselves.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuHudTests : GameTest
{
	/// <summary>
	/// Hides GameTest.Button to add the BotFundo child that each menu button gets here.
	/// </summary>
	static new UIButton Button(GameObject parent, string name, MonoBehaviour script = null, string method = "")
	{
		UIButton b = GameTest.Button(parent, name, script, method);
		Child(b.gameObject, "BotFundo");
		return b;
	}

	static AudioClip Clip() { return AudioClip.Create("Click", 0.2f); }

	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	/// <summary>
	/// Holds the key down for one frame, then releases it for one.
	/// </summary>
	static void Key(KeyCode key)
	{
		Host.SetKey(key, true); Host.Frame();
		Host.SetKey(key, false); Host.Frame();
	}

	/// <summary>
	/// A popup whose OK and Cancel buttons call OnOK and OnCancel on its own Popup.
	/// </summary>
	static GameObject PopupPrefab()
	{
		GameObject go = Host.Prefab("Popup");
		Popup p = go.AddComponent<Popup>();
		p.text = go.AddComponent<SpriteText>();
		p.buttonOK = Button(go, "OK", p, "OnOK");
		p.buttonCancel = Button(go, "Cancel", p, "OnCancel");
		return go;
	}

	// The main menu scene: menu buttons, credits and code screen (both hidden), the top bar, the key reader.
	static MenuButtons MainMenu()
	{
		GameObject bar = new GameObject("Bar");
		bar.AddComponent<UIPanel>();
		GameObject menu = new GameObject("MainMenu");
		MenuButtons mb = menu.AddComponent<MenuButtons>();
		mb.ValteRixBar = bar; mb.selectSound = Clip();
		foreach (string b in new[] { "CodeButton", "PlayButton", "GameCenterButton", "FundoMain" }) Button(menu, b);
		Button(menu, "CreditsButton", mb, "doCredits");

		CreditsGUI credits = new GameObject("Credits").AddComponent<CreditsGUI>();
		Button(credits.gameObject, "Xbutton");
		foreach (string p in new[] { "Programming", "Art", "GameDesign", "LevelDesign", "Sound" })
			Child(credits.gameObject, p).AddComponent<UIPanel>().gameObject.AddComponent<PackedSprite>();
		credits.MainMenu = menu; credits.ValteRixMenu = bar; credits.backSound = Clip();

		GameObject code = new GameObject("RedeemCode");
		CodeManager cm = Child(code, "CodeManager").AddComponent<CodeManager>();
		cm.RedeemCodeScreen = code; cm.MainMenu = menu; cm.ValteRixBarMenu = bar; cm.backSound = Clip();
		cm.popupPrefab = PopupPrefab();
		mb.Credits = credits.gameObject; mb.RedeemCode = code;
		credits.gameObject.SetActiveRecursively(false);
		code.SetActiveRecursively(false);

		MainMenuAndroidHardButtons keys = new GameObject("Keys").AddComponent<MainMenuAndroidHardButtons>();
		keys.credi = credits; keys.main = mb;
		return mb;
	}

	/// <summary>
	/// Clears the private static flags MenuButtons.initialized and IntegrationTapjoy.initd by
	/// reflection, so the one-time start-up runs again.
	/// </summary>
	static void FreshProcess()
	{
		typeof(MenuButtons).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(IntegrationTapjoy).GetField("initd", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	[Fact]
	public void MainMenuStartsOnceSlidesInAndOpensCodeScreenAndCredits()
	{
		FreshProcess();
		Host.SceneLoader = s => { if (s == "MainMenu") MainMenu(); };
		Host.LoadLevelNow("MainMenu");
		// After 150 frames the menu has slid to between y -0.2 and 0, and start-up has connected
		// Tapjoy and set up the leaderboard.
		Host.RunFrames(150);
		MenuButtons menu = Find<MenuButtons>();
		Assert.InRange(menu.transform.position.y, -0.2f, 0f);
		Assert.True(TapjoyConnectPlugin.Connected);
		Assert.NotNull(LeaderboardManager.InitSettings);

		Assert.True(Host.Tap(Path(menu, "CodeButton")));
		Assert.False(menu.gameObject.active);
		Assert.True(menu.RedeemCode.active);
		menu.RedeemCode.GetComponentInChildren<CodeManager>().doBackToMainMenu();

		Assert.True(Host.Tap(Path(menu, "CreditsButton")));
		Host.Frame();
		Assert.True(menu.Credits.active);
		Assert.True(Host.Tap(menu.Credits.transform.FindChild("Xbutton")));
		Assert.True(menu.gameObject.active);
		Assert.False(menu.Credits.active);

		// Loading the menu again does not repeat start-up, so GameStarted is logged once.
		Host.LoadLevelNow("MainMenu");
		Host.Frame();
		Assert.Equal(1, FlurryPlugin.Events.Count(e => e.name == "GameStarted"));
	}

	[Fact]
	public void OnIPhoneTheCodeButtonStaysHidden()
	{
		Host.Platform = RuntimePlatform.IPhonePlayer;
		MenuButtons menu = MainMenu();
		Host.Frame();
		// On iPhone the code button refuses taps and is still inactive after credits close back to
		// the menu.
		Assert.False(Host.Tap(Path(menu, "CodeButton")));
		Host.Tap(Path(menu, "CreditsButton"));
		Host.Frame();
		menu.Credits.GetComponent<CreditsGUI>().MorreDiabo();
		Assert.True(menu.gameObject.active);
		Assert.False(menu.RedeemCodeBtn.active);
	}

	[Fact]
	public void HardwareKeysCloseTheTopScreenOrQuitAndLeaveTheGarage()
	{
		MenuButtons menu = MainMenu();
		Host.Frame();
		Host.Tap(Path(menu, "CodeButton"));
		Host.Frame();
		menu.RedeemCode.GetComponentInChildren<CodeManager>().OnRedeemCode();
		Host.Frame();
		Assert.NotNull(Find<Popup>());

		// Escape closes the topmost thing first, here the popup, leaving the code screen open.
		Key(KeyCode.Escape);
		Assert.Null(GameObject.Find("Popup(Clone)"));
		Assert.True(menu.RedeemCode.active);

		// Menu swaps the code screen for credits; Escape then returns to the menu without
		// quitting.
		Key(KeyCode.Menu);
		Assert.True(menu.Credits.active);
		Assert.False(menu.RedeemCode.active);
		Key(KeyCode.Escape);
		Assert.False(menu.Credits.active);
		Assert.True(menu.gameObject.active);
		Assert.False(Host.QuitCalled);

		ValteRixPlayerPrefs.SetInt("Unsaved", 7);
		// Escape on the menu itself quits, and the value set just before is still saved.
		Key(KeyCode.Escape);
		Assert.True(Host.QuitCalled);
		Assert.Equal(7, Saved("Unsaved"));

		Host.QuitCalled = false;
		Key(KeyCode.Home);
		Assert.True(Host.QuitCalled);

		// In the garage, Back waits while a purchase is under way.
		Host.LoadLevelNow("Garage");
		new GameObject("Keys").AddComponent<GarageAndroidHardButtons>();
		AddCoins.ongoingTransaction = true;
		// The finally clears the static flag even if a step throws, so later tests never start
		// with a purchase under way; while it is set, Escape stays in the garage.
		try { Key(KeyCode.Escape); Host.RunFrames(3); }
		finally { AddCoins.ongoingTransaction = false; }
		Assert.Equal("Garage", Application.loadedLevelName);
		Key(KeyCode.Escape); Host.RunFrames(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// ---- The race scene (example/Scenes), with the pause menu the schemes open and any HUD the test adds ----

	static GameObject PausePrefab()
	{
		GameObject go = Host.Prefab("PauseMenu");
		PauseGUI p = go.AddComponent<PauseGUI>();
		p.selectSound = Clip();
		foreach (string b in new[] { "Resume", "Exit", "Restart" }) Button(go, b);
		Child(Child(go, "AccelerometerPanel"), "AccelerometerSlider").AddComponent<UISlider>();
		UISlider offset = Child(Child(go, "OffsetPanel"), "OffsetSlider").AddComponent<UISlider>();
		offset.scriptWithMethodToInvoke = p; offset.methodToInvoke = "OnOffsetChanged";
		return go;
	}

	static SinglePlayerRaceControl Race(SpecialRule rule = SpecialRule.None, System.Action hud = null)
	{
		GameObject pause = PausePrefab();
		// Each load of a race scene rebuilds it, points both input schemes at the same pause
		// prefab and runs hud, so HUD objects exist from the scene's first frame; other names are
		// ignored.
		Host.SceneLoader = s =>
		{
			if (!Scenes.IsRaceScene(s)) return;
			Scenes.RaceScene();
			Find<InputConfig1>().PauseMenu = Find<InputConfig2>().PauseMenu = pause;
			if (hud != null) hud();
		};
		CarInstantiator ci = Scenes.CarInstantiator();
		GameProgression gp = Scenes.GameProgression();
		Scenes.RaceSettings();
		Host.Frame();
		// One level is generated from the owned cars, its rule forced, and the race set up and
		// loaded; after three frames the new race controller is returned.
		RaceDefinition race = gp.GenerateLevels(0, 0, 1, Scenes.OwnedCarsMask(ci))[0];
		race.specialRule = rule;
		LoadScreen.LoadUsingLoadingScreen(gp.SetupRace(Scenes.StageCar(ci, race), race));
		Host.RunFrames(3);
		return SinglePlayerRaceControl.instance;
	}

	static Transform Path(Component c, params string[] names)
	{
		Transform t = c.transform;
		foreach (string n in names) t = t.FindChild(n);
		return t;
	}

	static AudioSource Engine(SinglePlayerRaceControl race)
	{
		return Path(race.cars[0].GetComponent<CarControlNoTorque>().playerSound, "engine").audio;
	}

	[Fact]
	public void PauseStopsTimeAndSoundsAndItsButtonsResumeRestartExitAndSwitchInput()
	{
		SinglePlayerRaceControl race = Race();
		Host.RunSeconds(5);
		AudioSource engine = Engine(race);
		Assert.True(engine.isPlaying);

		Assert.True(Host.Tap(Path(Find<InputConfig1>(), "TopOffset", "PauseButton")));
		Host.Frame();
		PauseGUI pause = Find<PauseGUI>();
		// Pause sets timeScale 0, stops the engine, lowers the shared music to 0.25 and turns
		// multi-touch off.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(engine.isPlaying);
		Assert.Equal(0.25f, BGMControl.sharedAudioSource.volume);
		Assert.False(Input.multiTouchEnabled);

		// The accelerometer slider at 1 selects scheme 2; on resume InputConfig1 gives way to
		// InputConfig2 and 2 is saved.
		Host.SetSlider(Path(pause, "AccelerometerPanel", "AccelerometerSlider").GetComponent<UISlider>(), 1f);
		Assert.Equal(2, race.PlayerInputConfig);
		Assert.True(Host.Tap(Path(pause, "Resume")));
		Host.Frame();
		Assert.Null(Find<PauseGUI>());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(engine.isPlaying);
		Assert.True(BGMControl.sharedAudioSource.volume > 0.9f);
		Assert.True(Input.multiTouchEnabled);
		Assert.True(Find<InputConfig1>() == null && Find<InputConfig2>() != null);
		Assert.Equal(2, Saved("InputConfig"));

		// Escape pauses too; Restart reloads the race scene with a new controller and time
		// running.
		Key(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Host.Tap(Path(Find<PauseGUI>(), "Restart"));
		Host.RunFrames(3);
		Assert.NotSame(race, SinglePlayerRaceControl.instance);
		Assert.True(Scenes.IsRaceScene(Application.loadedLevelName));
		Assert.Equal(1f, Time.timeScale);

		// The pause button now sits under InputConfig2, and Exit leads to the garage.
		Host.Tap(Path(Find<InputConfig2>(), "TopOffset", "PauseButton"));
		Host.Frame();
		Host.Tap(Path(Find<PauseGUI>(), "Exit"));
		Host.RunFrames(3);
		Assert.Equal("Garage", Application.loadedLevelName);
	}

	[Fact]
	public void BackResumesLikeResumeAndTheIPadOffsetSliderMovesTheButtons()
	{
		Host.SetDeviceGeneration(iPhoneGeneration.iPad2Gen);
		SinglePlayerRaceControl race = Race();
		Host.RunSeconds(5);
		Key(KeyCode.Escape);
		PauseGUI pause = Find<PauseGUI>();
		Host.SetSlider(Path(pause, "OffsetPanel", "OffsetSlider").GetComponent<UISlider>(), 0.5f);
		// On an iPad the offset slider at 0.5 puts BottomOffset at y = 2 minus
		// CameraChangeSizeOnRatio.GetDelta(), to three decimals.
		Assert.Equal(2f - CameraChangeSizeOnRatio.GetDelta(), Path(Find<InputConfig1>(), "BottomOffset").localPosition.y, 3);
		Host.Tap(Path(pause, "AccelerometerPanel", "AccelerometerSlider"));
		Assert.Equal(2, race.PlayerInputConfig);

		Key(KeyCode.Escape);
		Assert.Null(Find<PauseGUI>());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Input.multiTouchEnabled);
		Assert.True(Engine(race).isPlaying);
		// Reading after DropSaveFromMemory shows the offset reached storage; 1 is only the
		// fallback.
		DropSaveFromMemory();
		Assert.Equal(0.5f, ValteRixPlayerPrefs.GetFloat("InputOffset", 1));
	}

	static SpriteText Text<T>() where T : MonoBehaviour
	{
		// A SpriteText and a T on one object named after T, so each HUD script's text can be read.
		SpriteText t = new GameObject(typeof(T).Name).AddComponent<SpriteText>();
		t.gameObject.AddComponent<T>();
		return t;
	}

	[Fact]
	public void HudShowsLifeAmmoPlacesAndBonusCash()
	{
		SpriteText life = null, ammo = null, cash = null;
		Transform start = null;
		// Builds a players bar from a start at the origin to an end at x = 10, with a marker and
		// place label, and returns the start.
		System.Func<Transform> bar = () =>
		{
			GameObject b = new GameObject("Bar");
			Child(b, "BolaAzul");
			Child(b, "Place").AddComponent<SpriteText>();
			PlayersBarPosition p = b.AddComponent<PlayersBarPosition>();
			p.StartBar = Child(b, "Start").transform;
			p.EndBar = Child(b, "End").transform;
			p.EndBar.position = new Vector3(10f, 0f, 0f);
			p.BolaAmarela = Host.Prefab("Yellow");
			return p.StartBar;
		};
		Race(SpecialRule.BonusTrack, () =>
		{
			life = Text<LifeGUI>(); ammo = Text<AmmoGUI>(); cash = Text<MoneyTextGUI>();
			start = bar();
		});
		Host.RunSeconds(5);
		// A bar made once the cars are out places its markers too.
		Transform late = bar();
		SinglePlayerRaceControl race = SinglePlayerRaceControl.instance;
		GameObject player = race.cars[0];
		Destructible d = player.GetComponent<Destructible>();
		// Half the life, three shots fewer, two money-car kills and a move to x = 150, all shown
		// after one frame.
		d.ChangeLife(-d.maxLife / 2);
		WeaponFire gun = Path(player.GetComponent<CarControlNoTorque>(), "Weapon").GetComponent<CarUseOne>().GetSelected().GetComponent<WeaponFire>();
		gun.ChangeAmmo(-3);
		player.GetComponent<CarStatsInRace>().AddKill(DestructibleType.MoneyCarBig);
		player.GetComponent<CarStatsInRace>().AddKill(DestructibleType.MoneyCarAverage);
		player.transform.position = new Vector3(150f, player.transform.position.y, 0f);
		Host.Frame();

		// Half life reads 50% in a red tint, and the two kills are worth $2000 together in this
		// bonus race.
		Assert.Equal("50%", life.Text);
		Assert.Equal(new Color(1f, 0.25f, 0.25f, 1f), life.color);
		Assert.Equal(gun.GetCurrentAmmo().ToString(), ammo.Text);
		Assert.Equal("$2000", cash.Text);
		Assert.Equal("1", Path(start.parent, "Place").GetComponent<SpriteText>().Text);
		// At x = 150 the player's marker sits at x = 5, midway along the 0 to 10 bar, on the early
		// and late bar alike; each bar adds one yellow marker per opponent.
		Assert.Equal(5f, Path(start.parent, "BolaAzul").position.x, 0);
		Assert.Equal(5f, Path(late.parent, "BolaAzul").position.x, 0);
		Assert.Equal(2 * (race.cars.Length - 1), Object.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == "Yellow(Clone)"));
	}

	static string[] Shown()
	{
		// Names of the announcement clones now in the scene, picked by prefix.
		return Object.FindObjectsOfType(typeof(GameObject)).Select(o => o.name)
			.Where(n => n.EndsWith("(Clone)") && new[] { "Countdown", "Flip2", "Kill", "Death", "BadLand" }.Any(n.StartsWith)).ToArray();
	}

	[Fact]
	public void PlayerEventsAreAnnouncedOneAtATimeAfterTheLongerCountdown()
	{
		SinglePlayerRaceControl race = Race();
		// Flip, kill and bad landing are sent together before the countdown; each frame logs the
		// first letter of every visible announcement.
		race.cars[0].SendMessage("OnFlip", 2);
		race.cars[0].GetComponent<CarStatsInRace>().SendMessage("OnKill");
		race.cars[0].SendMessage("OnBadLand");
		string frames = "";
		for (int i = 0; i < 300; i++)
		{
			Host.Frame();
			frames += string.Concat(Shown().Select(n => n[0])) + ",";
		}
		// One letter a frame: 4 s of countdown, then 1 s each.
		Assert.Matches("^(C,){118,122},(F,){29,31},(K,){29,31},(B,){29,31},*$", frames);
	}

	[Fact]
	public void FifthKillIsAMultikillUntilABadLandingAndTheQueueIsCapped()
	{
		MessageDisplay m = new GameObject("Messages").AddComponent<MessageDisplay>();
		System.Func<string, GameObject> msg = Host.Prefab;
		m.killPrefabs = new[] { msg("K0"), msg("K1") }; m.multikillPrefab = msg("Multi"); m.badLandPrefabs = new[] { msg("B") };
		m.flipPrefabs = new[] { msg("F1"), msg("F2") }; m.placePrefabs = new[] { msg("P") };
		Host.Frame();
		// Five kills queue four kill messages alternating K0 and K1 in either order, then Multi;
		// the bad landing restarts the count, so the next run repeats it.
		for (int i = 0; i < 5; i++) m.Kill();
		m.BadLand();
		// With eleven queued, the sixth kill of the second run and Flip(1) add nothing.
		for (int i = 0; i < 6; i++) m.Kill();
		m.Flip(1);
		string names = string.Join(",", m.messagesQueue.Select(g => g.name));
		Assert.Matches("^(K0,K1|K1,K0),\\1,Multi,B,(K0,K1|K1,K0),\\2,Multi$", names);
		// Place leaves only P, and Flip(9) then takes F2, the last flip prefab.
		m.Place(0);
		m.Flip(9);
		Assert.Equal(new[] { "P", "F2" }, m.messagesQueue.Select(g => g.name));
	}

	[Fact]
	public void PopupsWaitForOkOrTimeQuestionsReturnTheChoiceAndCoinPopupsGo()
	{
		Popup p = ((GameObject)Object.Instantiate(PopupPrefab())).GetComponent<Popup>();
		// DisplayAndDestroyOnOK hides Cancel and stays up until OK, which destroys the popup
		// within two frames.
		p.StartCoroutine(p.DisplayAndDestroyOnOK("HELLO"));
		Host.RunFrames(30);
		Assert.Equal("HELLO", p.text.Text);
		Assert.False(p.buttonCancel.gameObject.active);
		Assert.True(Host.Tap(p.buttonOK));
		Host.RunFrames(2);
		Assert.True(p == null);

		p = ((GameObject)Object.Instantiate(PopupPrefab())).GetComponent<Popup>();
		// DisplayAndWait destroys the popup after its 2 s, between 1.9 s and 2.2 s here, while the
		// fading variant is still up at 1.9 s.
		p.StartCoroutine(p.DisplayAndWait("WAIT", 2f));
		Host.RunSeconds(1.9f);
		Assert.False(p == null);
		Host.RunSeconds(0.3f);
		Assert.True(p == null);
		p = ((GameObject)Object.Instantiate(PopupPrefab())).GetComponent<Popup>();
		p.StartCoroutine(p.DisplayAndWaitAndFade("FADE", 2f));
		Host.RunSeconds(1.9f);
		Assert.False(p == null);

		Question q = new GameObject("Asker").AddComponent<Question>();
		q.Set3Options("Title", "Text", "Yes", "Later", "No");
		// The preset choice Later is the second of three options, so answer is 1.
		AlertDialog.ChooseForTest("Later");
		q.StartCoroutine(q.Ask());
		Host.RunFrames(3);
		Assert.Equal(1, q.answer);

		CoinPopup c = new GameObject("Coins").AddComponent<CoinPopup>();
		c.nameText = c.gameObject.AddComponent<SpriteText>();
		// A coin popup shows its text and is gone just after its 1 s displayTime.
		c.displayTime = 1f; c.Setup("+100");
		Host.RunSeconds(0.9f);
		Assert.Equal("+100", c.nameText.Text);
		Host.RunSeconds(0.2f);
		Assert.True(c == null);
	}

	[Fact]
	public void MusicPlaysOnOneSourceAcrossScenesAndTheEngineFollowsSpeed()
	{
		SinglePlayerRaceControl race = Race();
		AudioSource bgm = BGMControl.sharedAudioSource, engine = Engine(race);
		// EngineStart plays first; a second later the looping Engine clip at volume 0.5 has taken
		// over, and its pitch rises over the next second, staying at most 1.25.
		Host.RunSeconds(4.3f);
		Assert.Equal("EngineStart", engine.clip.name);
		Host.RunSeconds(1f);
		Assert.True(engine.isPlaying && engine.loop && engine.clip.name == "Engine" && engine.volume == 0.5f);
		float pitch = engine.pitch;
		Host.RunSeconds(1f);
		Assert.InRange(engine.pitch, pitch + 0.01f, 1.25f);

		PlayerSoundController sound = race.cars[0].GetComponent<CarControlNoTorque>().playerSound;
		AudioSource nitro = Path(sound, "nitroLoop").audio;
		sound.OnStartNitro();
		Assert.True(nitro.isPlaying);
		sound.OnEndNitro();
		Host.RunSeconds(0.2f);
		// Restarting nitro 0.2 s after ending it keeps the loop playing at 0.5, and ending it
		// silences the loop within 0.6 s.
		sound.OnStartNitro();
		Host.RunSeconds(0.6f);
		Assert.True(nitro.isPlaying && nitro.volume == 0.5f);
		sound.OnEndNitro();
		Host.RunSeconds(0.6f);
		Assert.False(nitro.isPlaying);
		// Stopped again while the start clip still plays, the engine stays silent.
		sound.OnEngineStop();
		Host.RunSeconds(1f);
		sound.OnEngineStart();
		sound.OnEngineStop();
		Host.RunSeconds(2f);
		Assert.False(engine.isPlaying);

		// Reloading the race keeps the same shared music source, still playing Music.
		LoadScreen.LoadUsingLoadingScreen(Application.loadedLevelName);
		Host.RunFrames(3);
		Assert.Same(bgm, BGMControl.sharedAudioSource);
		Assert.True(bgm.isPlaying && bgm.clip.name == "Music");
		BGMControl control = Find<BGMControl>();
		// After Stop with targetVolume 1 the volume reads 0.5 half a second later, and RaceFinish
		// switches to RacingEnd.
		control.Stop(); control.targetVolume = 1f;
		Host.RunSeconds(0.5f);
		Assert.Equal(0.5f, bgm.volume, 1);
		control.RaceFinish();
		Assert.Equal("RacingEnd", bgm.clip.name);
	}
}
