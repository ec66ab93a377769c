/*
 * Runs the friend-code flow against a local RewardsServer. Each test starts the server, then
 * points UNITY_WWW_PROXY at it, so the game's WWW requests reach it; Dispose undoes both. Ask
 * plays other players' devices by calling the server directly. The tests cover getting my own
 * code, redeeming a friend's code through the popup, refusals by the server or before it is asked,
 * and payouts for friends who redeemed mine, checked through Money and the saved prefs.
 */
using System;
using System.Net.Http;
using UnityEngine;
using Xunit;

/// <summary>
/// Friend codes against the running rewards server stand-in: my code, redeeming a friend's, cash for those who redeemed mine.
/// </summary>
public class FriendCodeTests : GameTest
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own server, started in the
	/// constructor and stopped in Dispose.
	/// </summary>
	readonly RewardsServer server = new RewardsServer(0);

	public FriendCodeTests()
	{
		server.Start();
		UseProxy("http://127.0.0.1:" + server.Port);
	}

	public override void Dispose()
	{
		// Clearing the variable first sends later requests direct again; base.Dispose runs last
		// and fails the test if the host logged errors.
		UseProxy(null);
		server.Stop();
		base.Dispose();
	}

	static void UseProxy(string url) { Environment.SetEnvironmentVariable("UNITY_WWW_PROXY", url); }

	// Other players' devices talking to the server.
	string Ask(string page)
	{
		using (HttpClient http = new HttpClient())
			return http.GetStringAsync("http://127.0.0.1:" + server.Port + "/" + page).Result.Trim();
	}

	/// <summary>
	/// With nothing saved, the tests count 2000 as the starting cash.
	/// </summary>
	static int Money { get { return ValteRixPlayerPrefs.GetInt("Money", 2000); } }

	static Popup Shown { get { return (Popup)UnityEngine.Object.FindObjectOfType(typeof(Popup)); } }

	static bool CheckerGone { get { return UnityEngine.Object.FindObjectOfType(typeof(FriendsRedeemedChecker)) == null; } }

	/// <summary>
	/// It stops after 300 frames and then asserts, so a condition that never holds fails the test
	/// instead of hanging it.
	/// </summary>
	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++) Host.Frame();
		Assert.True(done());
	}

	// The redeem screen as the menu holds it: its button calls CodePanel.OnRedeemCode, CodeManager opens the popup prefab.
	static UIButton RedeemScreen()
	{
		GameObject prefab = Host.Prefab("Popup");
		Popup popup = prefab.AddComponent<Popup>();
		popup.buttonOK = Button(prefab, "OK", popup, "OnOK");
		popup.buttonCancel = Button(prefab, "Cancel", popup, "OnCancel");
		popup.text = Child(prefab, "Text").AddComponent<SpriteText>();

		GameObject screen = new GameObject("RedeemCode");
		CodeManager manager = Child(screen, "CodeManager").AddComponent<CodeManager>();
		manager.popupPrefab = prefab;
		manager.RedeemCodeScreen = screen;
		manager.MainMenu = new GameObject("MainMenu");
		manager.ValteRixBarMenu = new GameObject("Bar");
		manager.ValteRixBarMenu.AddComponent<UIPanel>();
		CodePanel panel = Child(screen, "CodePanel").AddComponent<CodePanel>();
		panel.cm = manager;
		UIButton redeem = Button(panel.gameObject, "RedeemButton", panel, "OnRedeemCode");
		// One frame lets the new scripts start before the button is tapped.
		Host.Frame();
		return redeem;
	}

	static void CheckFriends(bool withAwarder)
	{
		// Without the awarder no CoinAwarder or CoinPopup prefab exists. The checker removes
		// itself when done, and RunUntil waits for that.
		if (withAwarder)
		{
			GameObject coinPopup = Host.Prefab("CoinPopup");
			coinPopup.AddComponent<CoinPopup>().nameText = coinPopup.AddComponent<SpriteText>();
			new GameObject("CoinAwarder").AddComponent<CoinAwarder>().coinPopup = coinPopup;
		}
		new GameObject("FriendsRedeemedChecker").AddComponent<FriendsRedeemedChecker>();
		RunUntil(() => CheckerGone);
	}

	[Fact]
	public void MyCodeIsAskedForUntilTheServerGivesOneThenShownAndKept()
	{
		UseProxy("http://127.0.0.1:1"); // no server reachable yet
		GameObject go = new GameObject("MyCode");
		SpriteText label = go.AddComponent<SpriteText>();
		go.AddComponent<MyCodeLabel>();
		// With the proxy on port 1 every request fails, so after 4 s the label still waits and no
		// code is saved.
		Host.RunSeconds(4);
		Assert.Equal("Requesting code...", label.Text);
		Assert.Equal("", ValteRixPlayerPrefs.GetString("my_redemption_code", ""));

		UseProxy("http://127.0.0.1:" + server.Port);
		// Once the server is reachable, the label gets, saves and shows an 8-character code within
		// 6 s, and the server accepts that code from another player.
		Host.RunSeconds(6);
		string code = ValteRixPlayerPrefs.GetString("my_redemption_code", "");
		Assert.Matches("^[A-Z0-9]{8}$", code);
		Assert.Equal(code, label.Text);
		Assert.Equal("1", Ask("redeem_code.php?mine=" + Ask("get_code.php") + "&friend=" + code));
	}

	[Fact]
	public void RedeemingAFriendsCodePaysEveryUnpaidRedemptionOfMineAndSaves()
	{
		string mine = Ask("get_code.php"), friend = Ask("get_code.php");
		Assert.Equal("1", Ask("redeem_code.php?mine=" + Ask("get_code.php") + "&friend=" + mine)); // someone entered mine earlier
		ValteRixPlayerPrefs.SetString("my_redemption_code", mine);
		UIButton redeem = RedeemScreen();

		Assert.True(Host.Tap(redeem));
		Host.Frame();
		Assert.Equal("ENTER YOUR FRIEND'S CODE", Shown.text.Text);
		// The code is typed with surrounding spaces and in lower case, and must still be accepted.
		Host.TypeOnKeyboard("  " + friend.ToLowerInvariant() + " ");
		RunUntil(() => Shown.buttonOK.gameObject.active);
		Assert.Equal("CODE SUCCESSFULLY REDEEMED.", Shown.text.Text);
		Host.Tap(Shown.buttonOK);
		RunUntil(() => Shown.buttonOK.gameObject.active);
		// Each payout gets its own popup: 2700 for this redemption, and 2700 more for the unpaid
		// one by the earlier friend.
		Assert.Equal("YOU GOT 2700 CASH FROM THIS FRIEND AND AN EXTRA 2700 CASH FROM OTHER PEOPLE!", Shown.text.Text);
		Host.Tap(Shown.buttonOK);
		RunUntil(() => Shown == null);

		// Read from the file: 2000 plus both payouts is saved, and the server has nothing left to
		// pay for my code.
		DropSaveFromMemory();
		Assert.Equal(2000 + 2 * 2700, Money);
		Assert.Equal("0", Ask("get_coins.php?mine=" + mine));
	}

	[Fact]
	public void AWrongCodeShowsTheServersReasonAndAnUnreachableServerSaysSo()
	{
		ValteRixPlayerPrefs.SetString("my_redemption_code", Ask("get_code.php"));
		UIButton redeem = RedeemScreen();
		Host.Tap(redeem);
		Host.Frame();
		Host.TypeOnKeyboard("ZZZZ9999");
		RunUntil(() => Shown.buttonOK.gameObject.active);
		Assert.Equal("ERROR IN CODE REDEMPTION: UNKNOWN CODE.", Shown.text.Text);
		Host.Tap(Shown.buttonOK);
		RunUntil(() => Shown == null);

		// With the server gone, the same tap ends in a connection error; the popup closes by
		// itself within 2.5 s and the cash does not change.
		server.Stop();
		Assert.True(Host.Tap(redeem));
		Host.Frame();
		Host.TypeOnKeyboard("ZZZZ9999");
		Host.RunFrames(3);
		Assert.Equal("CONNECTION TO SERVER COULD NOT BE ESTABILISHED.", Shown.text.Text);
		Host.RunSeconds(2.5f);
		Assert.Null(Shown);
		Assert.Equal(2000, Money);
	}

	[Theory]
	[InlineData("AB12CD3")]  // not 8 characters
	[InlineData("AB12-D34")] // not all letters or digits
	public void AMalformedCodeIsRefusedBeforeTheServerIsAsked(string typed)
	{
		ValteRixPlayerPrefs.SetString("my_redemption_code", Ask("get_code.php"));
		Host.Tap(RedeemScreen());
		Host.Frame();
		Host.TypeOnKeyboard(typed);
		Host.Frame();
		// Either code is refused without a request, and the popup closes on its own within 2.5 s.
		Assert.Equal("INVALID CODE.", Shown.text.Text);
		Host.RunSeconds(2.5f);
		Assert.Null(Shown);
	}

	[Fact]
	public void WithoutACodeOfMyOwnThePopupSaysOneMustBeRetrievedFirst()
	{
		UIButton redeem = RedeemScreen();
		Assert.True(Host.Tap(redeem));
		Host.Frame();
		Assert.Equal("A CODE FOR YOU HAS TO BE RETRIEVED FROM THE SERVER BEFORE YOU CAN ADD FRIENDS' CODES.", Shown.text.Text);
		// No keyboard opens; the notice closes within 5.5 s, and a new tap shows it again at once,
		// without a frame.
		Assert.Null(Host.Keyboard);
		Host.RunSeconds(5.5f);
		Assert.Null(Shown);
		Host.Tap(redeem);
		Assert.NotNull(Shown);
	}

	[Fact]
	public void FriendsWhoRedeemedMyCodeArePaidOnceWithAnAlert()
	{
		string mine = Ask("get_code.php");
		Ask("redeem_code.php?mine=" + Ask("get_code.php") + "&friend=" + mine);
		Ask("redeem_code.php?mine=" + Ask("get_code.php") + "&friend=" + mine);
		ValteRixPlayerPrefs.SetString("my_redemption_code", mine);

		// Two friends redeemed my code, so one alert sums 2 * 2700 and that amount is paid.
		CheckFriends(true);
		Assert.Equal("2 friends: +5400 cash", Assert.Single(AlertDialog.Open).text);
		Assert.Equal(2000 + 5400, Money);

		CheckFriends(false); // nothing new since last time
		Assert.Single(AlertDialog.Open);
		Assert.Equal(2000 + 5400, Money);
	}

	[Fact]
	public void CashFoundWhereNothingAwardsItWaitsForTheNextCheck()
	{
		string mine = Ask("get_code.php");
		Ask("redeem_code.php?mine=" + Ask("get_code.php") + "&friend=" + mine);
		ValteRixPlayerPrefs.SetString("my_redemption_code", mine);
		// With no CoinAwarder, the found cash is neither shown nor paid; the next check with one
		// pays both friends together.
		CheckFriends(false);
		Assert.Empty(AlertDialog.Open);
		Assert.Equal(2000, Money);

		Ask("redeem_code.php?mine=" + Ask("get_code.php") + "&friend=" + mine);
		CheckFriends(true);
		Assert.Equal("2 friends: +5400 cash", Assert.Single(AlertDialog.Open).text);
		Assert.Equal(2000 + 5400, Money);
	}
}
