/*
 * Builds the result screen by hand in a test scene and checks what it shows and saves for a
 * finished race. Finish stores a race definition in the race settings and creates the ResultInfo
 * that the screen reads. Screen assembles the inactive object tree, and Show activates it and runs
 * ten frames, so Finish must come before Show. Two tests instead run a real race through
 * RaceToResults, whose scene loader adds the screen together with purchase suggestions. Rows,
 * Panel and Text read back the sprite labels, and Saved flushes the save before reading a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using LM = LeaderboardManager;

public class ResultsTests : GameTest
{
	/// <summary>
	/// Hides GameTest.Child so the child can also be placed at a given local height.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float y = 0f)
	{
		GameObject go = GameTest.Child(parent, name);
		go.transform.localPosition = new Vector3(0f, y, 0f);
		return go;
	}
	static GameObject Label(GameObject p, string name) { GameObject go = Child(p, name); go.AddComponent<SpriteText>(); return go; }
	static UIButton Button(GameObject p, string name, string method = "")
	{
		UIButton b = GameTest.Button(p, name, null, method);
		Child(b.gameObject, "BotFundo");
		return b;
	}

	// The result screen the race scene holds inactive: rewards, times, leaderboard rows, buttons,
	// the rating prompt, the share bar and (given the garage's instantiator) the purchase suggestions.
	static ResultGUI Screen(CarInstantiator ci = null)
	{
		// The tests find parts by child name, such as Rewards/TotalCash and Time/YourTime, so
		// these names and their nesting must stay as they are.
		GameObject root = new GameObject("ResultScreen");
		ResultGUI gui = root.AddComponent<ResultGUI>();
		gui.ScoreTop = Child(root, "ScoreTop"); gui.ScoreBot = Child(root, "ScoreBot", -5f);
		gui.PositionLabel = Label(root, "Position"); gui.NameLabel = Label(root, "Name"); gui.TimeLabel = Label(root, "TimeRow");
		gui.FriendsLabel = Child(root, "Friends"); gui.AllTimeLabel = Child(root, "AllTime");
		gui.LoadingImage = Child(root, "Loading"); gui.LoadingText = Label(root, "LoadingText");
		gui.backGround = Child(root, "Background"); Child(gui.backGround, "Panel");
		gui.bossDefeated = Child(root, "BossDefeated");
		gui.rewardsFirstLine = Child(root, "FirstLine").transform; gui.rewardsLastLine = Child(root, "LastLine", -4f).transform;
		// One prefab serves as both the money row and the description row, and only it gets a
		// SpriteText.
		gui.prefabRewardMoney = gui.prefabRewardDescription = Host.Prefab("Reward"); gui.prefabRewardMoney.AddComponent<SpriteText>();
		Label(Child(root, "Rewards"), "TotalCash");
		Button(root, "MenuButton"); Button(root, "GarageButton");
		GameObject time = Child(root, "Time");
		Button(time, "HiddenRateButton"); Label(time, "YourTime"); Label(time, "TrackRecord");
		Child(root, "Welrolin");
		Child(root, "Rating").AddComponent<Rating>();

		GameObject share = Child(root, "Share");
		ScoreShareButtons score = share.AddComponent<ScoreShareButtons>();
		score.result = gui; score.progression = Scenes.GameProgression();
		GameOverShareButtons bar = share.AddComponent<GameOverShareButtons>();
		GameOverShareReceptor receptor = share.AddComponent<GameOverShareReceptor>();
		// The bar, the score source and the receptor reference each other, all on one Share node.
		bar.gom = score; bar.receptor = receptor; receptor.bar = bar;
		bar.buttonFacebook = Button(share, "Facebook", "OnShareFacebook"); bar.buttonTwitter = Button(share, "Twitter", "OnShareTwitter");
		bar.buttonEmail = Button(share, "Email", "OnShareEmail");
		if (ci != null) Suggestions(root, ci);
		// The screen is built inactive; nothing on it runs until Show or the race's end activates
		// it.
		root.SetActiveRecursively(false);
		return gui;
	}

	// Buttons "Suggest" + the suggestion without spaces: SuggestSpeed, SuggestWeapon2, SuggestCar5...
	static GameObject Suggestions(GameObject parent, CarInstantiator ci)
	{
		GameObject node = Child(parent, "Suggestions");
		ResultSugestionManager m = node.AddComponent<ResultSugestionManager>();
		m.carInstantiator = ci;
		// Each button gets pressed and released background children and a ResultSugestion
		// component, which ActiveSuggestions counts only while active.
		Func<string, GameObject> button = name =>
		{
			UIButton b = Child(node, "Suggest" + name).AddComponent<UIButton>();
			Child(b.gameObject, "BotFundoPressed"); Child(b.gameObject, "BotFundoRelease");
			b.gameObject.AddComponent<ResultSugestion>();
			return b.gameObject;
		};
		// Eleven car buttons, Car1 to Car11, plus four upgrade and three weapon buttons. There is
		// no Car0 button.
		m.buttonCars = Enumerable.Range(1, 11).Select(i => button("Car" + i)).ToList();
		m.buttonUpgradeCars = new[] { "Weapon", "Speed", "Boost", "Armor" }.Select(button).ToList();
		m.buttonWeapon = Enumerable.Range(1, 3).Select(i => button("Weapon" + i)).ToList();
		return node;
	}

	/// <summary>
	/// FindObjectsOfType skips inactive objects, so only the suggestion buttons on show are listed.
	/// </summary>
	static string[] ActiveSuggestions() { return Object.FindObjectsOfType(typeof(ResultSugestion)).Select(s => s.name).ToArray(); }

	// The ResultInfo as SinglePlayerRaceControl leaves it, with the race's settings.
	static ResultInfo Finish(int race, long time, int place, SpecialRule rule = SpecialRule.None)
	{
		RaceDefinition def = Host.Prefab("Race").AddComponent<RaceDefinition>();
		def.specialRule = rule; def.levelIndex = race; def.firstPlaceMoney = 1000;
		Scenes.RaceSettings().SetRaceDefinition(def);
		ResultInfo info = new GameObject("ResultInfo").AddComponent<ResultInfo>();
		info.raceNumber = race; info.raceTime = time; info.racePosition = place;
		info.moneyPosition = def.GetMoneyForPlace(place - 1);
		return info;
	}

	/// <summary>
	/// Ten frames give the screen time to lay out its rows and pay its money.
	/// </summary>
	static ResultGUI Show(ResultGUI gui) { gui.gameObject.SetActiveRecursively(true); Host.RunFrames(10); return gui; }

	/// <summary>
	/// Steps up to 1800 frames (30 seconds at 60 per second) until the condition holds, then
	/// asserts it.
	/// </summary>
	static void Until(Func<bool> done) { for (int i = 0; i < 30 * 60 && !done(); i++) Host.Frame(); Assert.True(done()); }

	static string Text(ResultGUI gui, string path) { return gui.transform.Find(path).GetComponent<SpriteText>().Text; }

	// "money description" per reward row, the padding rows left out.
	static string[] Rows(ResultGUI gui)
	{
		// Skips the first child of Rewards, the TotalCash label, and takes the reward labels in
		// creation order.
		string[] t = gui.transform.Find("Rewards").Cast<Transform>().Skip(1).Select(c => c.GetComponent<SpriteText>().Text).ToArray();
		// Labels pair up as money then description; an empty pair joins to a single space and is
		// dropped. Labels "200", "NEW TRACK RECORD", "", "" give one row.
		return Enumerable.Range(0, t.Length / 2).Select(i => t[2 * i] + " " + t[2 * i + 1]).Where(r => r != " ").ToArray();
	}

	/// <summary>
	/// Reads the leaderboard panel's labels in order, three per entry: rank, name, time.
	/// </summary>
	static string[] Panel(ResultGUI gui) { return gui.Deletaveis.Select(g => g.GetComponent<SpriteText>().Text).ToArray(); }

	/// <summary>
	/// Flushes first, so the value read is the one written to storage and not only held in memory.
	/// </summary>
	static new int Saved(string key) { ValteRixPlayerPrefs.Save(); return GameTest.Saved(key); }

	// A race of the garage's first stage, driven to the end; the race control wakes the result screen.
	static ResultGUI RaceToResults()
	{
		CarInstantiator ci = Scenes.CarInstantiator();
		GameProgression progression = Scenes.GameProgression();
		Scenes.RaceSettings();
		// The loader builds the race scene and then the result screen with suggestions, which
		// stays inactive until the race ends.
		Host.SceneLoader = scene => { if (Scenes.IsRaceScene(scene)) { Scenes.RaceScene(); Screen(ci); } };
		Host.Frame();
		RaceDefinition race = progression.GenerateLevels(0, 0, 1, Scenes.OwnedCarsMask(ci))[0];
		LoadScreen.LoadUsingLoadingScreen(progression.SetupRace(Scenes.StageCar(ci, race), race));
		// FindObjectOfType ignores the inactive screen, so the wait of up to 9000 frames ends when
		// the race finishes and the screen wakes.
		for (int i = 0; i < 30 * 300 && Object.FindObjectOfType(typeof(ResultGUI)) == null; i++) Host.Frame();
		Host.RunFrames(5);
		return (ResultGUI)Object.FindObjectOfType(typeof(ResultGUI));
	}

	[Fact]
	public void FinishedRacePaysItsRewardsKeepsTheRecordAndGarageLeaves()
	{
		ResultGUI gui = RaceToResults();
		ResultInfo info = (ResultInfo)Object.FindObjectOfType(typeof(ResultInfo));
		string[] rows = Rows(gui);
		Assert.Contains(rows, r => r.EndsWith(" PLACE"));
		Assert.Contains(info.moneyFlipsDone + " FLIPS: " + info.flipsDone, rows);
		Assert.Contains(info.moneyCollected + " MONEY COLLECTED", rows);
		// A first race on a clean save sets the record, which is paid 200 as the last row.
		Assert.Equal("200 NEW TRACK RECORD", rows.Last());
		// The total adds place, destroyed cars, flips, collected money and the 200 record bonus.
		int total = info.moneyPosition + info.moneyCarDestroyed + info.moneyFlipsDone + info.moneyCollected + 200;
		Assert.Equal(total.ToString(), Text(gui, "Rewards/TotalCash"));
		int[] shown = Text(gui, "Time/YourTime").Split(':').Select(int.Parse).ToArray();
		// Times show as mm:ss:hh; 01:05:43 parses back to 1*6000 + 5*100 + 43 = 6543 hundredths.
		Assert.Equal(info.raceTime, shown[0] * 6000 + shown[1] * 100 + shown[2]);
		Assert.Equal(Text(gui, "Time/YourTime"), Text(gui, "Time/TrackRecord"));
		// Money goes from the starting 2000 to 2000 plus the total shown.
		Assert.Equal(2000 + total, Saved("Money"));
		Assert.Equal(info.raceTime, Saved("LevelBestTime" + info.raceNumber));

		Assert.True(Host.Tap(gui.transform.Find("GarageButton")));
		Host.RunFrames(3);
		Assert.Equal("Garage", Application.loadedLevelName);
	}

	[Fact]
	public void RecordsArePerSpecialRuleATieIsOneAndASlowerTimeIsNot()
	{
		// Records are kept per rule: LevelBestTime3 for plain races and LevelBestTimeNoWeapon3 for
		// NoWeapon ones.
		ValteRixPlayerPrefs.SetInt("LevelBestTime3", 5000);
		ValteRixPlayerPrefs.SetInt("LevelBestTimeNoWeapon3", 4000);
		// 4000 equals the NoWeapon record, and a tie counts as a new record.
		ResultInfo info = Finish(3, 4000, 2, SpecialRule.NoWeapon);
		info.carsDestroyed = 1; info.flipsDone = 2; info.moneyFlipsDone = 20;
		ResultGUI gui = Show(Screen());
		Assert.Equal(new[] { info.moneyPosition + " 2nd PLACE", "20 FLIPS: 2", "0 MONEY COLLECTED", "200 NEW \"NO WEAPON\" RECORD" }, Rows(gui));
		// 220 is the 20 for flips plus the 200 record bonus. The plain record of 5000 is left
		// alone.
		Assert.Equal(2000 + info.moneyPosition + 220, Saved("Money"));
		Assert.Equal(5000, Saved("LevelBestTime3"));

		Object.DestroyImmediate(gui.gameObject);
		Object.DestroyImmediate(info.gameObject);
		// 5001 is one hundredth slower than the plain record of 5000, so there is no record row
		// and the best time is unchanged.
		info = Finish(3, 5001, 3);
		gui = Show(Screen());
		Assert.DoesNotContain(Rows(gui), r => r.Contains("RECORD"));
		// 5001 hundredths show as 00:50:01.
		Assert.Equal("00:50:01", Text(gui, "Time/YourTime"));
		Assert.Equal("00:50:00", Text(gui, "Time/TrackRecord"));
		Assert.Equal(5000, Saved("LevelBestTime3"));
	}

	[Fact]
	public void BonusTrackPaysPerCarWithTheTemporaryBonusAndNoRecordOrBoard()
	{
		// A temporary bonus ending an hour from now, stored as a time string with its colons
		// replaced by COLON.
		ValteRixPlayerPrefs.SetString("bonus_for_a_while", DateTime.Now.AddHours(1).ToString().Replace(":", "COLON"));
		ResultInfo info = Finish(4, 3000, 1, SpecialRule.BonusTrack);
		info.SmallCarsDestroyed = 2; info.MediumCarsDestroyed = 1; info.BigCarsDestroyed = 1;
		ResultGUI gui = Show(Screen());
		// Bonus tracks pay per destroyed car by size instead of by place: 2000 + 500 + 1500 =
		// 4000, and the 20% bonus brings that to 4800.
		Assert.Equal(new[] { "2000 SMALL CARS DESTROYED: 2", "500 MEDIUM CARS DESTROYED: 1", "1500 BIG CARS DESTROYED: 1", "0 FLIPS: 0", "+20% TEMPORARY BONUS!" }, Rows(gui));
		Assert.Equal("4800", Text(gui, "Rewards/TotalCash"));
		Assert.Equal(6800, Saved("Money"));
		// A bonus track writes no record and no leaderboard score.
		Assert.NotEqual(3000, Saved("LevelBestTime4"));
		Assert.Equal("--:--:--", Text(gui, "Time/TrackRecord"));
		Assert.Equal("MODE NOT VALID FOR LEADERBOARDS", Text(gui, "LoadingText"));
	}

	[Fact]
	public void MenuLoadsTheMainMenuAndBackTheGarage()
	{
		Finish(0, 3000, 2);
		// A new Finish before each screen gives that screen its own ResultInfo.
		Host.Tap(Show(Screen()).transform.Find("MenuButton"));
		Host.RunFrames(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Finish(0, 3000, 2);
		Show(Screen());
		// Escape acts as back from the result screen and leads to the garage.
		Host.SetKey(KeyCode.Escape, true);
		Host.RunFrames(3);
		Host.SetKey(KeyCode.Escape, false);
		Assert.Equal("Garage", Application.loadedLevelName);
	}

	[Fact]
	public void TimeIsPostedAfterLoginAndTheFriendsThenTheWeeksBestAreShown()
	{
		ResultInfo info = Finish(2, 4000, 3);
		string board = LeaderboardSettings.GetLeaderboardID(2);
		LM.Friends.Add("Ann");
		LM.AddScoreForTest(board, "Ann", 3000, "00:30:00");
		LM.AddScoreForTest(board, "Bob", 2000, "00:20:00");
		// With its last argument, this score is left out of the second panel even though its value
		// of 1000 is the lowest.
		LM.AddScoreForTest(board, "Old", 1000, "00:10:00", 10);
		ResultGUI gui = Show(Screen());
		Assert.True(LM.IsPlayerLoggedIn());
		Until(() => gui.FriendsLabel.active);
		// The friends panel comes first and holds only friends and the player, ranked by time.
		Assert.Equal(new[] { "#1", "Ann", "00:30:00", "#2", "Player", "00:40:00" }, Panel(gui));
		Until(() => gui.AllTimeLabel.active);
		Assert.Equal(new[] { "#1", "Bob", "00:20:00", "#2", "Ann", "00:30:00", "#3", "Player", "00:40:00" }, Panel(gui));
		// Plain-rule times are also posted to the overall board, where the player's 40 s is the
		// only entry.
		var overall = LM.RetrieveScores(false, LeaderboardSettings.leaderboardIDs[9], LeaderboardTimeScope.AllTime, 1, 20).result;
		Assert.Equal("Player 00:40:00", overall.Single().alias + " " + overall.Single().formattedValue);
	}

	[Fact]
	public void NoWeaponTimeSkipsTheOverallBoardAndAPlayerBelowTheTopTakesTheLastRow()
	{
		Finish(2, 9000, 1, SpecialRule.NoWeapon);
		string board = LeaderboardSettings.GetLeaderboardID(2);
		for (int i = 1; i <= 7; i++) LM.AddScoreForTest(board, "Rival" + i, 1000 * i, "r" + i);
		ResultGUI gui = Show(Screen());
		Until(() => gui.AllTimeLabel.active);
		string[] rows = Panel(gui);
		// Skip(12) drops four entries of three labels each. The panel ends with #5 and then the
		// player at its real place, #8.
		Assert.Equal(new[] { "#5", "Rival5", "r5", "#8", "Player", "01:30:00" }, rows.Skip(12));
		// NoWeapon times are not posted to the overall board.
		Assert.Empty(LM.RetrieveScores(false, LeaderboardSettings.leaderboardIDs[9], LeaderboardTimeScope.AllTime, 1, 20).result);
	}

	[Fact]
	public void RefusedLoginPostsNothingAndSaysSo()
	{
		Finish(1, 3000, 2);
		LM.LoginRefusedForTest = true;
		ResultGUI gui = Show(Screen());
		Assert.Equal("PLAYER NOT LOGGED IN", Text(gui, "LoadingText"));
		// With the login refused, the loading image is hidden and the label explains why.
		Assert.False(gui.LoadingImage.active);
	}

	[Fact]
	public void OneSuggestionIsShownAndItsTapOpensTheGarageOnIt()
	{
		RaceToResults();
		string suggestion = GlobalVars.suggestion;
		// Exactly one suggestion button shows, named after GlobalVars.suggestion without spaces;
		// tapping it opens the garage and keeps the suggestion.
		Assert.Equal(new[] { "Suggest" + suggestion.Replace(" ", "") }, ActiveSuggestions());
		Assert.True(Host.Tap(GameObject.Find(ActiveSuggestions()[0]).transform));
		Host.RunFrames(3);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(suggestion, GlobalVars.suggestion);
	}

	[Fact]
	public void EveryCandidateCanBeSuggestedAndNothingWhenAllIsOwned()
	{
		CarInstantiator ci = Scenes.CarInstantiator();
		ValteRixPlayerPrefs.SetInt("OwnedWeapons", 15);
		// Car 0, which has no button, and car 8, a boss car, are never suggested.
		CarOwnedData[] owned = Enumerable.Range(0, ci.carCount).Select(i => new CarOwnedData { isCarOwned = i != 0 && i != 5 && i != 8 }).ToArray();
		Serialization.SaveCarOwnedData(owned);
		// Speed, boost and weapon are at their top levels, while armor at 3 leaves one upgrade to
		// suggest.
		CarData car = new CarData { carIndex = 0, speedUpgradeLevel = 4, boostUpgradeLevel = 4, armorUpgradeLevel = 3, weaponLevel = ci.weaponUpgradesCount };
		Func<int, string[]> round = seed =>
		{
			Host.Seed(seed);
			// The finished race: only its settings are read.
			SinglePlayerRaceControl control = new GameObject("FinishLine").AddComponent<SinglePlayerRaceControl>();
			control.enabled = false;
			control.raceSettings = Scenes.RaceSettings();
			control.raceSettings.playerCar.carData = car;
			GlobalVars.suggestion = "";
			GameObject node = Suggestions(new GameObject("ResultScreen"), ci);
			// Two frames let the manager pick and show one button.
			Host.RunFrames(2);
			string[] shown = ActiveSuggestions();
			Object.DestroyImmediate(node.transform.parent.gameObject);
			Object.DestroyImmediate(control.gameObject);
			return shown;
		};
		var seen = new HashSet<string>();
		for (int seed = 1; seed <= 10; seed++)
		{
			string[] shown = round(seed);
			Assert.Equal(new[] { "Suggest" + GlobalVars.suggestion.Replace(" ", "") }, shown);
			seen.Add(GlobalVars.suggestion);
		}
		// Over ten seeds both remaining candidates come up: the armor upgrade and car 5.
		Assert.Equal(new[] { "Armor", "Car 5" }, seen.OrderBy(s => s));

		car.armorUpgradeLevel = 4;
		owned[5].isCarOwned = true;
		Serialization.SaveCarOwnedData(owned);
		// With armor raised to 4 and car 5 owned, nothing is left, so no button shows.
		Assert.Empty(round(1));
	}

	[Fact]
	public void FirstPlaceAfterFiveResultScreensAsksForARatingAndYeahOpensTheStore()
	{
		ValteRixPlayerPrefs.SetInt("ResultScreenShown", 5);
		// With five screens already counted, this first place prompts for a rating.
		Finish(0, 3000, 1);
		Show(Screen());
		Assert.Equal("That was a hell of a ride!", AlertDialog.Current.title);
		AlertDialog.ChooseForTest("Yeah!");
		Host.RunFrames(2);
		Assert.Equal(new[] { "market://details?id=YOUR_PACKAGE_NAME" }, Host.OpenedUrls);
		// Choosing to rate stores HasRated as 1.
		Assert.Equal(1, Saved("HasRated"));
	}

	[Fact]
	public void RatingWaitsForMoreThanFiveScreensAFirstPlaceAndNoRating()
	{
		// Runs one screen with the given count, place and rated flag, refuses any prompt and
		// reports whether one was shown.
		Func<int, int, int, bool> asks = (shown, place, rated) =>
		{
			ValteRixPlayerPrefs.SetInt("ResultScreenShown", shown);
			ValteRixPlayerPrefs.SetInt("HasRated", rated);
			ResultInfo info = Finish(0, 3000, place);
			GameObject rating = new GameObject("Rating").AddComponent<Rating>().gameObject;
			Host.Frame();
			Object.DestroyImmediate(info.gameObject);
			bool asked = AlertDialog.Current != null;
			AlertDialog.ChooseForTest("No, thanks");
			Host.RunFrames(2);
			AlertDialog.ChooseForTest(null);
			Object.DestroyImmediate(rating);
			return asked;
		};
		Assert.False(asks(4, 1, 0));
		// Each screen without a prompt adds one to the count: 4 becomes 5, and 5 becomes 6.
		Assert.Equal(5, Saved("ResultScreenShown"));
		Assert.False(asks(5, 2, 0));
		Assert.Equal(6, Saved("ResultScreenShown"));
		// Once rated, the prompt stays away whatever the count.
		Assert.False(asks(9, 1, 1));
		Assert.True(asks(6, 1, 0));
		// After a prompt is shown and refused, the count starts over at 0.
		Assert.Equal(0, Saved("ResultScreenShown"));
	}

	[Fact]
	public void ShareButtonsPostTheTracksBestTime()
	{
		// The track's best of 6543 hundredths, shown as 01:05:43, is what the share messages
		// carry, not this race's 7000.
		ValteRixPlayerPrefs.SetInt("LevelBestTime2", 6543);
		Finish(2, 7000, 2);
		ResultGUI gui = Show(Screen());
		Host.Tap(gui.transform.Find("Share/Facebook"));
		Host.Tap(gui.transform.Find("Share/Email"));
		Host.Tap(gui.transform.Find("Share/Twitter"));
		Host.RunFrames(5);
		Assert.Contains("time record is 01:05:43!", FacebookAndroid.Posts.Single().caption);
		Assert.Contains("time record is 01:05:43!", Mail.Drafts.Single().html);
		// The third share asks for a confirmation before posting and then shows an OK message;
		// once both are chosen, no dialog is left open.
		AlertDialog.ChooseForTest("Yeah!");
		Host.RunSeconds(3);
		Assert.Contains("Track time record 01:05:43", TwitterAndroid.Posts.Single());
		AlertDialog.ChooseForTest("OK");
		Host.RunFrames(3);
		Assert.Empty(AlertDialog.Open);
	}
}
