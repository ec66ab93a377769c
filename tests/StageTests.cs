/*
 * Tests the stage side of the garage: the Go and Back buttons, the stage list labels, the boss
 * panel and boss popups, the tutorial, and the cut-scene take controllers. Each is checked through
 * recorded scene loads and saved values. StageScene builds the garage objects by hand and reads
 * the current car, weapon and parts from the save. Because of that, each test writes its
 * ValteRixPlayerPrefs values before it constructs the scene. Host.SceneLoader is replaced so that
 * requested loads are added to a list instead of happening, and tests compare that list with the
 * expected scene names.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTest;

/// <summary>
/// The garage objects the stage side reaches: Scenes' car instantiator, game progression and race settings, the
/// stage button prefabs of the tracks, a GarageGUI read from the save (its Start, the garage's own, stays off),
/// the panels GoButton moves, Woman, the wallet, the boss manager with its popups. Scene loads are recorded.
/// </summary>
class StageScene
{
	/// <summary>
	/// Holds the scene names requested while this scene exists, in order.
	/// </summary>
	public readonly List<string> loads = new List<string>();
	public CarInstantiator ci;
	public GameProgression gp;
	public GarageGUI gui;
	public UIButton go, back;
	public UIScrollList list;

	static GameObject Panel(GameObject parent, string name) { GameObject p = Child(parent, name); p.AddComponent<UIPanel>(); return p; }

	/// <summary>
	/// Builds a boss popup prefab with the three text labels and the close button.
	/// </summary>
	static BossPopupGUI Popup(string name)
	{
		GameObject popup = Host.Prefab(name);
		foreach (string text in new[] { "MainText", "TextLower", "TextUpper" }) Child(popup, text).AddComponent<SpriteText>();
		Child(popup, "Xbutton").AddComponent<UIButton>();
		return popup.AddComponent<BossPopupGUI>();
	}

	/// <summary>
	/// Public and static so a test can build a BossManager alone. Its Escalade, Wraith and Cobra
	/// fields get prefabs named Butcher, Wraith and Vindicator.
	/// </summary>
	public static BossManager BossManager()
	{
		BossManager bm = new GameObject("BossManager").AddComponent<BossManager>();
		bm.Escalade = Popup("Butcher"); bm.Wraith = Popup("Wraith"); bm.Cobra = Popup("Vindicator");
		return bm;
	}

	public StageScene()
	{
		// Set before anything is built, so no load request is missed.
		Host.SceneLoader = loads.Add;
		ci = Scenes.CarInstantiator();
		gp = Scenes.GameProgression();
		Scenes.RaceSettings();
		AudioClip clip = AudioClip.Create("Click", 0.2f);
		// Each track gets a Stage button prefab whose list item calls onClick on its StageButton.
		foreach (TrackInfo track in gp.tracks)
		{
			GameObject button = Host.Prefab("Stage");
			UIListItem item = button.AddComponent<UIListItem>();
			StageButton stage = button.AddComponent<StageButton>();
			stage.gameProgression = gp;
			stage.difficultyIcon = Child(button, "Difficulty");
			Child(button, "SpecialRule").AddComponent<MeshRenderer>();
			item.scriptWithMethodToInvoke = stage;
			item.methodToInvoke = "onClick";
			track.buttonPrefab = button;
		}

		GameObject root = new GameObject("Garage");
		gui = root.AddComponent<GarageGUI>();
		// The GarageGUI stays disabled so its Start does not run. The lines below do the setup by
		// hand, and the used parts must be loaded before the car list is made from them.
		gui.enabled = false;
		gui.carInstantiator = ci;
		gui.engineSounds = new[] { clip };
		gui.LoadUsedParts();
		gui.GetCurrentCarOwnedParts();
		gui.carList = gui.usedParts.Select(p => ci.InstantiateGarageCar(p)).ToArray();
		// currentCar and currentCarPos both start at the saved CurrentCar, or 0 if none is saved.
		gui.currentCar = gui.currentCarPos = ValteRixPlayerPrefs.GetInt("CurrentCar", 0);
		gui.usedWeaponIndex = ValteRixPlayerPrefs.GetInt("CurrentWeapon", 0);
		// The key is built from the weapon index, for example WeaponLevel3 for weapon 3.
		gui.usedWeaponLevel = ValteRixPlayerPrefs.GetInt("WeaponLevel" + gui.usedWeaponIndex);
		gui.upgradeBars = new GameObject[0];
		gui.unlock = Child(root, "Unlock");
		gui.unlock.AddComponent<UIButton>().Text = "";
		gui.descriptionLabel = Child(root, "Description").AddComponent<UIPanelTab>();
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		// mainCamera is private, so it is set through reflection; if that field were renamed,
		// GetField would return null and this line would throw.
		typeof(GarageGUI).GetField("mainCamera", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(gui, cam);

		GameObject lists = Child(root, "Lists");
		GameObject top = Panel(lists, "TopList");
		gui.topList = top.AddComponent<UIScrollList>();
		GameObject stages = Panel(lists, "StageList");
		list = stages.AddComponent<UIScrollList>();
		Panel(lists, "ConsumableList");
		// Unlike the garage in SocialAndCoinsTests, this wallet watches two different lists, the
		// top list and the stage list.
		GameObject wallet = Child(Child(lists, "TopBar"), "Money");
		Child(wallet, "Value").AddComponent<SpriteText>();
		Money money = wallet.AddComponent<Money>();
		money.topList = top.transform; money.stageList = stages.transform;

		GameObject goPanel = Panel(root, "GoPanel");
		go = Child(goPanel, "Go").AddComponent<UIButton>();
		Child(go.gameObject, "Lock").AddComponent<MeshRenderer>();
		GoButton goButton = go.gameObject.AddComponent<GoButton>();
		// Go and Back call onClick and onBackClick on the same GoButton, which moves the panels
		// assigned below.
		go.scriptWithMethodToInvoke = goButton; go.methodToInvoke = "onClick";
		goButton.stageList = stages; goButton.topList = top;
		goButton.gameProgression = gp; goButton.carInstantiator = ci;
		goButton.selectSound = goButton.backSound = clip;
		goButton.leftArrow = Panel(root, "LeftArrow"); goButton.rightArrow = Panel(root, "RightArrow");
		goButton.backButton = Panel(root, "BackPanel");
		back = Child(goButton.backButton, "Back").AddComponent<UIButton>();
		back.scriptWithMethodToInvoke = goButton; back.methodToInvoke = "onBackClick";

		GameObject woman = new GameObject("Woman");
		woman.AddComponent<UIPanel>();
		Woman w = woman.AddComponent<Woman>();
		// Woman shares its arrows and its camera panel with the GoButton.
		w.garage = root; w.camera = Panel(woman, "Camera"); w.question = Panel(woman, "Question");
		w.leftArrow = goButton.leftArrow; w.rightArrow = goButton.rightArrow;
		goButton.camera = w.camera;
		BossManager();
		// One frame lets the new components start before a test acts.
		Host.Frame();
	}

	/// <summary>
	/// Stage and Label read the i-th item of the stage list, which exists only after Go has filled
	/// it.
	/// </summary>
	public StageButton Stage(int i) { return ((Component)list.GetItem(i)).GetComponent<StageButton>(); }

	public string Label(int i) { return ((UIButton)list.GetItem(i)).Text; }
}

public class StageTests : GameTest
{
	[Fact]
	public void GoStepsBackToAnOwnedCarAndListsFiveLabelledStagesAndBackReturns()
	{
		// With one boss defeated and a saved current car of 10, Go steps back to car 8 and saves
		// it.
		ValteRixPlayerPrefs.SetInt("DefeatedBossCount", 1);
		ValteRixPlayerPrefs.SetInt("CurrentCar", 10);
		StageScene s = new StageScene();

		Assert.True(Host.Tap(s.go));

		Assert.Equal(GarageState.StageSelection, s.gui.garageState);
		Assert.Equal(8, s.gui.currentCar);
		Assert.Equal(8, ValteRixPlayerPrefs.GetInt("CurrentCar", 0));
		Assert.Equal(5, s.list.Count);
		var labels = new Dictionary<SpecialRule, string> { { SpecialRule.NoWeapon, "NO WEAPONS" },
			{ SpecialRule.WinnerTakesAll, "WINNER TAKES ALL" }, { SpecialRule.AllNitro, "ALL NITRO" } };
		for (int i = 0; i < 5; i++)
		{
			RaceDefinition race = s.Stage(i).raceDefinition;
			// The expected label is TRACK with the 1-based level index when there is no rule
			// (level index 2 gives TRACK 3), CAR 0 or WEAPON 0 for a forced car or weapon, and
			// otherwise the dictionary text. The SpecialRule marker renders only on stages that
			// have a rule.
			string label = race.specialRule == SpecialRule.None ? "TRACK " + (race.levelIndex + 1)
				: race.specialRule == SpecialRule.FixedWeapon ? "WEAPON 0" : race.specialRule == SpecialRule.FixedCar ? "CAR 0" : labels[race.specialRule];
			Assert.Equal(label, s.Label(i));
			Assert.Equal(race.specialRule != SpecialRule.None, s.Stage(i).transform.FindChild("SpecialRule").renderer.enabled);
		}
		Assert.True(s.list.gameObject.active);
		// Go hides its own panel and shows the list, and Back reverses that. A second Go lists
		// five stages again rather than adding to them.
		Assert.False(s.go.transform.parent.gameObject.active);

		Assert.True(Host.Tap(s.back));

		Assert.Equal(GarageState.CarSelection, s.gui.garageState);
		Assert.False(s.list.gameObject.active);
		Assert.True(s.go.gameObject.active);
		Assert.True(Host.Tap(s.go));
		Assert.Equal(5, s.list.Count);
	}

	[Theory]
	[InlineData(SpecialRule.FixedCar, "CAR 2")]
	[InlineData(SpecialRule.FixedWeapon, "WEAPON 3")]
	[InlineData(SpecialRule.BonusTrack, "HIGHSPEED HEIST")]
	public void ForcedRulesAreLabelledFromTheOwnedCarsAndWeapons(SpecialRule rule, string label)
	{
		// Thirteen cars are saved with only car 2 owned, and the mask 1 << 3 = 8 marks weapon 3 as
		// the only one owned; the forced labels take their numbers from these.
		CarOwnedData[] owned = Enumerable.Range(0, 13).Select(i => new CarOwnedData { isCarOwned = i == 2 }).ToArray();
		Serialization.SaveCarOwnedData(owned);
		ValteRixPlayerPrefs.SetInt("CurrentCar", 2);
		ValteRixPlayerPrefs.SetInt("OwnedWeapons", 1 << 3);
		StageScene s = new StageScene();
		// For each of these rules, forcing it applies it to exactly two of the five stages.
		s.gp.ForceSpecialRule = true;
		s.gp.specialRuleForced = rule;

		Host.Tap(s.go);

		Assert.Equal(2, Enumerable.Range(0, 5).Count(i => s.Label(i) == label));
	}

	/// <summary>
	/// Builds the boss panel under the garage with its three boss animations playing, a RaceNow
	/// button and a noise object. The given countdown object is hung under the panel and gets a
	/// BossCountDownTextGUI.
	/// </summary>
	static BossUIManager BossPanel(StageScene s, GameObject countdown)
	{
		GameObject parent = Child(s.gui.gameObject, "BossUIOffset");
		parent.AddComponent<UIPanel>();
		GameObject panel = Child(parent, "Boss");
		BossUIManager boss = panel.AddComponent<BossUIManager>();
		boss.gameProgression = s.gp;
		boss.raceDefinition = s.gp.randomRaces[0];
		boss.images = new List<PackedSprite>();
		boss.allBoss = Child(panel, "All");
		boss.butcher = Child(boss.allBoss, "Butcher");
		boss.wraith = Child(boss.allBoss, "Wraith");
		boss.vindicator = Child(boss.allBoss, "Vindicator");
		foreach (GameObject b in new[] { boss.butcher, boss.wraith, boss.vindicator }) b.AddComponent<Animation>().Play();
		boss.botao = Child(panel, "RaceNow");
		Child(boss.botao, "Face");
		boss.botao.AddComponent<UIButton>();
		countdown.transform.parent = panel.transform;
		BossCountDownTextGUI text = countdown.AddComponent<BossCountDownTextGUI>();
		text.gp = s.gp;
		text.raceNowBtn = boss.botao;
		text.ruido = Child(panel, "Noise");
		return boss;
	}

	[Fact]
	public void BossRaceButtonStartsTheNextBossRaceThroughItsPopup()
	{
		// No countdown, five races won and one boss down make the next boss race available. The
		// Wraith is shown with its animation stopped, and the noise object is removed.
		ValteRixPlayerPrefs.SetInt("StartCountdown", 0);
		ValteRixPlayerPrefs.SetInt("RacesWon", 5);
		ValteRixPlayerPrefs.SetInt("DefeatedBossCount", 1);
		StageScene s = new StageScene();
		Host.Tap(s.go);
		BossUIManager boss = BossPanel(s, new GameObject("Countdown"));
		Host.Frame();
		Assert.True(boss.wraith.active);
		Assert.False(boss.wraith.animation.isPlaying);
		Assert.Null(boss.transform.Find("Noise"));

		Assert.True(Host.Tap(boss.botao.GetComponent<UIButton>()));

		// Tapping RaceNow puts a race with bossIndex 1 into RaceSettings and opens that boss's
		// popup.
		RaceDefinition race = RaceSettings.Instance.raceDefinition;
		Assert.Equal(1, race.bossIndex);
		BossPopupGUI popup = (BossPopupGUI)Object.FindObjectOfType(typeof(BossPopupGUI));
		Assert.Equal("YOUR FAIRY TALE ENDS TODAY! LET'S RACE!", popup.MainText);
		// Nothing loads while the popup waits. Only pressing and releasing its close button loads
		// the race's scene, and RaceSettings still holds the same race.
		Host.RunSeconds(2f);
		Assert.Empty(s.loads);
		Host.Press(popup.transform.Find("Xbutton"));
		Host.Release(popup.transform.Find("Xbutton"));
		Host.RunFrames(3);
		Assert.Equal(new[] { Scenes.SceneName(race.levelIndex) }, s.loads);
		Assert.True(RaceSettings.Instance.raceDefinition == race);
	}

	[Theory]
	[InlineData(0, 1, 0, "2 WINS LEFT")]
	[InlineData(3, 4, 0, null)]
	[InlineData(0, 0, 0, null)]
	[InlineData(0, 9, 3, null)]
	public void BossPanelShowsTheWinsLeftOrGoesAway(int countdown, int won, int bosses, string text)
	{
		ValteRixPlayerPrefs.SetInt("StartCountdown", countdown);
		ValteRixPlayerPrefs.SetInt("RacesWon", won);
		ValteRixPlayerPrefs.SetInt("DefeatedBossCount", bosses);
		StageScene s = new StageScene();
		GameObject label = new GameObject("Countdown");
		label.AddComponent<SpriteText>();
		BossUIManager boss = BossPanel(s, label);

		Host.RunFrames(2);

		// Unity's == treats a destroyed component as null, so boss != null is false once the panel
		// has removed itself. Only the first case keeps the panel: it shows 2 WINS LEFT, has no
		// RaceNow button and plays the Butcher animation.
		Assert.Equal(text != null, boss != null);
		if (text == null) return;
		Assert.Equal(text, label.GetComponent<SpriteText>().Text);
		Assert.Null(boss.transform.Find("RaceNow"));
		Assert.True(boss.butcher.animation.isPlaying);
	}

	[Fact]
	public void APendingDefeatedBossIsShownOnce()
	{
		// A saved BossToShow of 1 makes the BossManager show one popup and save -1. A reloaded
		// garage with a new BossManager therefore shows none.
		ValteRixPlayerPrefs.SetInt("BossToShow", 1);
		ValteRixPlayerPrefs.Save();
		StageScene.BossManager();
		Host.Frame();

		BossPopupGUI[] shown = (BossPopupGUI[])Object.FindObjectsOfType(typeof(BossPopupGUI));
		Assert.Single(shown);
		Assert.Contains("WIN 6 RACES", shown[0].MainText);
		Assert.Equal(-1, Saved("BossToShow"));
		Host.SceneLoader = name => StageScene.BossManager();
		Host.LoadLevelNow("Garage");
		Host.Frame();
		Assert.Empty(Object.FindObjectsOfType(typeof(BossPopupGUI)));
	}

	[Fact]
	public void TutorialWaitsForATapOnEachStepThenCountsAndLoadsTheChosenRace()
	{
		var loads = new List<string>();
		Host.SceneLoader = loads.Add;
		// The chosen scene is Track4 and WatchedTutorial starts at 1; finishing the tutorial saves
		// 2 and sets the flag for this run.
		GlobalVars.sceneToLoad = "Track4";
		ValteRixPlayerPrefs.SetInt("WatchedTutorial", 1);
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		TutorialGUI tutorial = new GameObject("Tutorial").AddComponent<TutorialGUI>();
		tutorial.tutorialAnimations = new[] { Child(cam, "Step1").AddComponent<Animation>(), Child(cam, "Step2").AddComponent<Animation>() };

		// Thirty frames do not move the tutorial on. A step advances only on a mouse click, and
		// the click also moves the camera by delta.
		Host.RunFrames(30);
		Assert.True(tutorial.tutorialAnimations[0].isPlaying);
		Assert.Equal(tutorial.cameraStart, cam.transform.position);
		Host.ClickMouse(0, Vector3.zero);
		Host.RunFrames(30);
		Assert.False(tutorial.tutorialAnimations[0].isPlaying);
		Assert.True(tutorial.tutorialAnimations[1].isPlaying);
		Assert.Equal(tutorial.cameraStart + tutorial.delta, cam.transform.position);
		Assert.Empty(loads);
		Host.ClickMouse(0, Vector3.zero);
		// The second click ends the last step, and the chosen scene loads within four frames.
		Host.RunFrames(4);

		Assert.Equal(new[] { "Track4" }, loads);
		Assert.True(GlobalVars.watchedTutorialInThisRun);
		Assert.Equal(2, Saved("WatchedTutorial"));
	}

	/// <summary>
	/// A take starts inactive, with an Animation and one audio line that begins 0.5 s into it.
	/// </summary>
	static Take Take(GameObject root, string name, float duration, AudioClip clip)
	{
		GameObject go = Child(root, name);
		go.active = false;
		Take take = go.AddComponent<Take>();
		take.Duration = duration;
		take.anim = go.AddComponent<Animation>();
		take.AudioList = new List<Take.AudioTime> { new Take.AudioTime { audio = clip, startTime = 0.5f } };
		return take;
	}

	/// <summary>
	/// Builds a cut scene of two one-second takes whose audio lines are three seconds long, with
	/// MainMenu as the next scene. The type parameter lets a subclass be tested with the same
	/// setup.
	/// </summary>
	static T CutScene<T>(List<string> loads) where T : TakeController
	{
		Host.SceneLoader = loads.Add;
		GameObject root = new GameObject("CutScene");
		T cut = root.AddComponent<T>();
		cut.NextSceneToLoadWithLoadScreen = "MainMenu";
		cut.takes = new List<Take> { Take(root, "Take1", 1f, AudioClip.Create("Line1", 3f)), Take(root, "Take2", 1f, AudioClip.Create("Line2", 3f)) };
		return cut;
	}

	[Fact]
	public void CutScenePlaysItsTakesInOrderThenLoadsTheNextScene()
	{
		var loads = new List<string>();
		TakeController cut = CutScene<TakeController>(loads);
		GameObject take1 = cut.takes[0].gameObject, take2 = cut.takes[1].gameObject;

		// At 0.6 s the first take is active and its line, which began at 0.5 s, is playing. At 1.2
		// s the second take is active, but its line, due at 1.5 s, has not started. At 2.2 s
		// MainMenu has been requested once.
		Host.RunSeconds(0.6f);
		Assert.True(take1.active);
		Assert.False(take2.active);
		Assert.Single((AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)), a => a.clip.name == "Line1" && a.isPlaying);
		Host.RunSeconds(0.6f);
		Assert.False(take1.active);
		Assert.True(take2.active);
		Assert.Null(GameObject.Find("Line2"));
		Assert.Empty(loads);
		Host.RunSeconds(1f);

		Assert.Equal(new[] { "MainMenu" }, loads);
	}

	[Fact]
	public void AHeldOrOneFrameTouchOrLeavingTheAppInACutSceneLoadsTheNextSceneOnceAtNormalSpeed()
	{
		var loads = new List<string>();
		CutScene<TakeController>(loads);
		Host.Frame();
		// A touch held for five frames loads the next scene once, not once per frame.
		Host.SetTouchCount(1);

		Host.RunFrames(5);

		Assert.Equal(new[] { "MainMenu" }, loads);

		// A one-frame tap loads it once too.
		Host.SetTouchCount(0);
		loads.Clear();
		CutScene<TakeController>(loads);
		Host.Frame();
		Host.SetTouchCount(1);
		Host.Frame();
		Host.SetTouchCount(0);
		Host.RunFrames(5);
		Assert.Equal(new[] { "MainMenu" }, loads);

		// Leaving the app in the first cut-scene's fast take (nine takes left): one load, at normal speed.
		loads.Clear();
		TakeControllerCutScene1 first = CutScene<TakeControllerCutScene1>(loads);
		// The first take and the seven added ones last 10 s each, so the scene is still in its
		// first take when it is paused. The test expects TakeControllerCutScene1 to run that take
		// at time scale 4, and pausing to load MainMenu once and set the time scale back to 1.
		first.takes[0].Duration = 10f;
		for (int i = 0; i < 7; i++) first.takes.Add(Take(first.gameObject, "Take" + (i + 3), 10f, AudioClip.Create("Line", 3f)));
		Host.Frame();
		Assert.Equal(4f, Time.timeScale);
		first.SendMessage("OnApplicationPause", true);
		Host.RunFrames(5);
		Assert.Equal(new[] { "MainMenu" }, loads);
		Assert.Equal(1f, Time.timeScale);
	}
}
