/*
 * Drives the sharing, free-coin, coin-shop billing, notification bonus, analytics and ad code
 * through test doubles, and checks the posts, mails, dialogs, purchase requests and saved values
 * each one records. Small builders put the scene objects together by hand. Button wires a UIButton
 * to a method on a component, so Host.Tap can call it. Garage builds the money counter and its
 * coin shop prefab, and OpenShop taps BuyCoins and finds the shop clone. In these scenes the
 * wallet reads 2000 before any grant, so each money assertion below is 2000 plus what the test
 * awarded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialAndCoinsTests : GameTest
{
	/// <summary>
	/// Adds the button to the given object rather than to a new one, so a prefab child such as the
	/// coin pack becomes the thing that is tapped; a tap calls the method on target by name.
	/// </summary>
	static UIButton Button(GameObject go, MonoBehaviour target, string method)
	{
		UIButton b = go.AddComponent<UIButton>();
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method;
		return b;
	}

	/// <summary>
	/// Puts the button on a fresh object named after the method, for tests that only need something
	/// to tap.
	/// </summary>
	static UIButton Button(MonoBehaviour target, string method) { return Button(new GameObject(method), target, method); }

	// The garage's money counter (Garage/Panel/Top/Money) and its coin shop prefab: a money label, the 1000 pack "1",
	// the offer-wall and like buttons; the shop's popup prefab.
	static Money Garage()
	{
		GameObject top = Child(Child(new GameObject("Garage"), "Panel"), "Top");
		GameObject m = Child(top, "Money");
		Child(m, "Value").AddComponent<SpriteText>();
		Money money = m.AddComponent<Money>();
		// Both lists the counter watches point at the same Top object, since this garage has no
		// separate stage list.
		money.topList = money.stageList = top.transform;
		money.coinShop = Host.Prefab("CoinShop");
		// The shop label's AddCoins is the target of the Free and like buttons. The pack's own
		// AddCoins carries the 1000-coin package and the popup that shows billing results.
		GameObject label = Child(money.coinShop, "Money");
		label.AddComponent<SpriteText>();
		AddCoins shop = label.AddComponent<AddCoins>();
		Popup popup = PopupPrefab();
		GameObject pack = Child(money.coinShop, "1");
		Child(pack, "bonus").AddComponent<SpriteText>();
		Child(pack, "cost").AddComponent<SpriteText>();
		AddCoins coins = pack.AddComponent<AddCoins>();
		coins.coinsInPackage = 1000;
		coins.popupPrefab = popup;
		Button(pack, coins, "BuyInapp");
		Button(money.coinShop, "Free", shop, "AddFree");
		GameObject like = Child(money.coinShop, "FacebookLikeButton");
		like.AddComponent<GetLikeButton>();
		Button(like, shop, "AddLike");
		return money;
	}

	internal static Popup PopupPrefab()
	{
		// Builds a Popup prefab whose OK and Cancel buttons call the popup's own OnOK and
		// OnCancel. It is internal, so other test classes in the assembly can reach it.
		Popup popup = Host.Prefab("Popup").AddComponent<Popup>();
		popup.text = Child(popup.gameObject, "Text").AddComponent<SpriteText>();
		popup.buttonOK = Button(popup.gameObject, "OK", popup, "OnOK");
		popup.buttonCancel = Button(popup.gameObject, "Cancel", popup, "OnCancel");
		return popup;
	}

	static Transform OpenShop(Money money)
	{
		// Tapping BuyCoins creates the shop after one frame. The shop is found by its clone name,
		// so if several shops were open, Find could return any one of them.
		Host.Tap(Button(money, "BuyCoins"));
		Host.Frame();
		return GameObject.Find("CoinShop(Clone)").transform;
	}

	static RedeemCodeShareButtons ShareButtons(string code)
	{
		// The code is saved before the component exists, so it is in place whenever the component
		// reads it.
		ValteRixPlayerPrefs.SetString("my_redemption_code", code);
		return new GameObject("Share").AddComponent<RedeemCodeShareButtons>();
	}

	[Fact]
	public void CodeIsSharedOnFacebookTwitterAndByMail()
	{
		// An eight-character code is shared on all three channels; the next test shows that a
		// seven-character code is left out.
		RedeemCodeShareButtons share = ShareButtons("ABCD1234");
		AlertDialog.ChooseForTest("Yeah!");
		Host.Tap(Button(share, "doShareFacebook"));
		Host.Tap(Button(share, "doShareTwitter"));
		Host.Tap(Button(share, "doShareEmail"));
		// Three seconds are run so the posts and the tweet's result dialog are all recorded before
		// they are checked.
		Host.RunSeconds(3);

		FacebookAndroid.Post post = FacebookAndroid.Posts.Single();
		Assert.Equal("http://games.example/game.php?id=7", post.link);
		Assert.Contains("enter the code ABCD1234 so we'll both get 2700 cash!", post.caption);
		Assert.Contains("Use my code ABCD1234 and get 2700 cash!", TwitterAndroid.Posts.Single());
		Assert.Equal("Tweeted successfully!", AlertDialog.Current.text);
		Mail.Draft mail = Mail.Drafts.Single();
		Assert.StartsWith("<html><body>I'm sending you 2700 cash", mail.html);
		Assert.Contains("redeem the code ABCD1234 in the game menu", mail.html);

		// Answering OK closes the result dialog, and two frames later no dialog is open.
		AlertDialog.ChooseForTest("OK");
		Host.RunFrames(2);
		Assert.Empty(AlertDialog.Open);
	}

	[Fact]
	public void ShortCodeIsLeftOutAndNoMailAccountIsReported()
	{
		// ABC1234 has seven characters. No mail is drafted at all, and the caption keeps only the
		// text around an empty code, so it ends in " !".
		RedeemCodeShareButtons share = ShareButtons("ABC1234");
		Host.Tap(Button(share, "doShareEmail"));
		Host.Tap(Button(share, "doShareFacebook"));
		Host.RunFrames(3);
		Assert.Empty(Mail.Drafts);
		Assert.EndsWith(" !", FacebookAndroid.Posts.Single().caption);

		// With zero mail accounts, SendScore shows an alert instead of a draft; with one account,
		// the draft carries the time.
		Mail.AccountsForTest = 0;
		IntegrationEmail.SendScore("Track 1", "01:02.03");
		Assert.Equal("Your email is not configured.", AlertDialog.Current.text);
		Mail.AccountsForTest = 1;
		IntegrationEmail.SendScore("Track 1", "01:02.03");
		Assert.Contains("My current time record is 01:02.03! Beat that!<br><br>", Mail.Drafts.Single().html);
	}

	[Fact]
	public void RefusedFacebookLoginPostsNothingAndTheNextShareLogsInAgain()
	{
		// A refused login leaves no post. Clearing the flag is enough for the next SendScore to
		// log in and post, so the refusal is not remembered.
		FacebookAndroid.LoginFailsForTest = true;
		IntegrationFacebook.SendScore("Track 1", "01:02.03");
		Host.RunFrames(3);
		Assert.Empty(FacebookAndroid.Posts);

		FacebookAndroid.LoginFailsForTest = false;
		IntegrationFacebook.SendScore("Track 1", "01:02.03");
		Host.RunFrames(3);
		Assert.EndsWith("My current time record is 01:02.03! Beat that!", FacebookAndroid.Posts.Single().caption);
	}

	// The only test that refuses the Twitter login: the game retries a refused login once per run.
	[Fact]
	public void TwitterRetriesARefusedLoginOnceThenReportsTheError()
	{
		RedeemCodeShareButtons share = ShareButtons("ABCD1234");
		UIButton button = Button(share, "doShareTwitter");
		TwitterAndroid.LoginFailsForTest = true;
		AlertDialog.ChooseForTest("Yeah!");
		Host.Tap(button);
		Host.RunSeconds(3);
		// One tap shows two login dialogs: the first refusal is retried before the error dialog
		// appears.
		Assert.Equal(2, TwitterAndroid.LoginDialogsShown);
		Assert.Empty(TwitterAndroid.Posts);
		Assert.Equal("Tweet failed.\nError: login refused", AlertDialog.Current.text);

		AlertDialog.ChooseForTest("OK");
		Host.RunFrames(2);
		// Once the error is dismissed and logins succeed, the same button tweets normally.
		TwitterAndroid.LoginFailsForTest = false;
		AlertDialog.ChooseForTest("Yeah!");
		Host.Tap(button);
		Host.RunSeconds(3);
		Assert.Single(TwitterAndroid.Posts);
		Assert.Equal("Tweeted successfully!", AlertDialog.Current.text);
		AlertDialog.ChooseForTest("OK");
		Host.RunFrames(2);
	}

	[Fact]
	public void FreeCoinsComeFromTheOfferWallAndFromTheLikeOnce()
	{
		Money money = Garage();
		Transform shop = OpenShop(money);
		// Free opens the offer wall exactly once through TapjoyConnectPlugin.
		Host.Tap(shop.Find("Free"));
		Assert.Equal(1, TapjoyConnectPlugin.OffersShown);

		// The checker picks up the 500 points awarded on the offer-wall side. The alert reports
		// them, the plugin balance drops to 0, and the wallet goes from 2000 to 2500.
		TapjoyConnectPlugin.AwardTapPointsForTest(500);
		new GameObject("TapjoyChecker").AddComponent<TapjoyChecker>(); // as IntegrationTapjoy.Init starts it, once a run
		Host.RunFrames(2);
		Assert.Equal("You've earned 500 cash", AlertDialog.Current.title);
		Assert.Equal(0, TapjoyConnectPlugin.TapPointsForTest);
		Assert.Equal(2500, money.currentMoney);

		AlertDialog.ChooseForTest("Ok");
		// The like button first opens the page. No coins are given until the page id appears among
		// the liked pages.
		Host.Tap(shop.Find("FacebookLikeButton"));
		Host.RunFrames(5);
		Assert.Equal(new[] { "http://www.page.example/pages/game-page" }, Host.OpenedUrls);
		Assert.Equal(2500, money.currentMoney);
		FacebookAndroid.LikedPageIds.Add(GetLikeButton.LikeID);
		// Once the page is liked, 3000 are credited within four seconds: 2500 + 3000 = 5500.
		Host.RunSeconds(4);
		Assert.Equal(5500, money.currentMoney);

		// A second tap opens no page and credits nothing, and the saved Money stays 5500.
		Host.Tap(shop.Find("FacebookLikeButton"));
		Host.RunSeconds(5);
		Assert.Equal(5500, ValteRixPlayerPrefs.GetInt("Money"));
		Assert.Single(Host.OpenedUrls);
	}

	[Fact]
	public void CoinPackIsAskedOfBillingAndAPaidOneIsGrantedOnce()
	{
		Money money = Garage();
		// The pack named "1" is requested from billing under a product id ending in .coins1. The
		// fake billing first answers with a cancel, which the popup shows.
		Host.Tap(OpenShop(money).Find("1"));
		Host.RunFrames(3);
		string pack = Assert.Single(IABAndroid.PurchaseRequests);
		Assert.EndsWith(".coins1", pack);
		Popup popup = (Popup)Object.FindObjectOfType(typeof(Popup));
		Assert.Equal("Cancelled.", popup.text.Text);
		Host.Tap(popup.buttonOK);
		Host.RunFrames(2);
		// OK on the popup ends the transaction and leaves the wallet at 2000.
		Assert.False(AddCoins.ongoingTransaction);
		Assert.Equal(2000, money.currentMoney);

		// A paid purchase recorded later is credited once: 2000 + 1000 = 3000, PurchaseCount
		// becomes 1, and an event is logged whose name is built from the product id and the
		// amount.
		IABAndroid.RecordPaidPurchaseForTest(pack);
		Host.RunSeconds(3);
		Assert.Equal(3000, ValteRixPlayerPrefs.GetInt("Money"));
		Assert.Equal(1, ValteRixPlayerPrefs.GetInt("PurchaseCount"));
		Assert.Contains(FlurryPlugin.Events, e => e.name == "Bought_" + pack + "1000");

		// The temporarydouble product adds 100 to the temporary bonus instead of coins, so the
		// wallet stays at 3000.
		IABAndroid.RecordPaidPurchaseForTest(pack.Replace("coins1", "temporarydouble"));
		Host.RunSeconds(2);
		Assert.Equal(100, NotificationsHandler.totalTemporaryBonus);
		Assert.Equal(3000, money.currentMoney);
	}

	[Fact]
	public void NothingIsCreditedDuringARaceNorGrantedAgainAfterARestart()
	{
		Money money = Garage();
		// A disabled race control stands for a race in progress. While it exists, neither the paid
		// pack nor the 500 offer-wall points are credited.
		SinglePlayerRaceControl race = new GameObject("Race").AddComponent<SinglePlayerRaceControl>();
		race.enabled = false;
		IABAndroid.RecordPaidPurchaseForTest("coins1");
		TapjoyConnectPlugin.AwardTapPointsForTest(500);
		new GameObject("TapjoyChecker").AddComponent<TapjoyChecker>();
		Host.RunSeconds(4);
		Assert.Equal(2000, money.currentMoney);

		// Destroying the race lets both through: 2000 + 1000 + 500 = 3500.
		Object.Destroy(race.gameObject);
		Host.RunSeconds(4);
		Assert.Equal(3500, money.currentMoney);

		// Destroying the whole garage and building a new one stands for a restart. The wallet
		// stays at 3500, so nothing is granted twice.
		Object.Destroy(money.transform.root.gameObject);
		Host.Frame();
		money = Garage();
		Host.RunSeconds(3);
		Assert.Equal(3500, money.currentMoney);
	}

	static GameProgression Progression()
	{
		// Reuses the shared progression and sets every story race to five required wins; the
		// reminder texts below depend on this.
		GameProgression gp = SaveAndProgressionTests.Progression();
		foreach (RaceDefinition r in gp.storyRaces) r.racesWonRequired = 5;
		return gp;
	}

	[Fact]
	public void StageListSchedulesTheBossReminderAndNotificationsOpenBonusWindows()
	{
		// Generating levels schedules exactly one reminder, with this text and prefix.
		Progression().GenerateLevels(1, 4);
		Notifications.Scheduled reminder = Notifications.ScheduledList.Single();
		Assert.Equal("Warrior, double cash in the next 24 hours! Wraith has taken over and savaged our road! Step up and win the next 1 race to crush her. Your reputation is at stake!", reminder.text);
		Assert.Equal("BON50", reminder.prefix);

		Money money = Garage();
		// Delivering BONUS and INAPP sets the push tag and opens bonus windows that total 20.
		new GameObject("Notifications").AddComponent<NotificationsHandler>();
		Notifications.DeliverForTest("BONUS");
		Notifications.DeliverForTest("INAPP");
		Host.Frame();
		Assert.Equal("roadpush", Notifications.PushTag);
		Assert.Equal(20, NotificationsHandler.totalTemporaryBonus);
		// With the windows open, the 1000 pack arrives as 3300. That is 300 more than the plain
		// 3000 of ExpiredWindowsAddNothing, and a Bonus! alert is shown.
		IABAndroid.RecordPaidPurchaseForTest("coins1");
		Host.RunSeconds(2);
		Assert.Equal(3300, money.currentMoney);
		Assert.Equal("Bonus!", AlertDialog.Current.title);

		// Moving the notification clock a week ahead (7 * 24 * 3600 = 604800 seconds) raises the
		// total bonus to 120.
		Notifications.AdvanceClockForTest(7 * 24 * 3600);
		Host.RunSeconds(3);
		Assert.Equal(120, NotificationsHandler.totalTemporaryBonus);
		// PAIDB marks one payment as pending, and NotifyAskedForPayment clears it back to 0.
		Notifications.DeliverForTest("PAIDB");
		Host.RunSeconds(3);
		Assert.Equal(1, NotificationsHandler.paid);
		NotificationsHandler.NotifyAskedForPayment();
		Assert.Equal(0, NotificationsHandler.paid);
	}

	[Fact]
	public void ReminderFollowsTheBossesLeft()
	{
		GameProgression gp = Progression();
		// With these arguments the reminder names the Butcher; with (3, 0) it names no boss and
		// only offers the cash.
		gp.GenerateLevels(0, 5);
		Assert.Contains("Butcher has taken over and savaged our road! Step up and crush him.", Notifications.ScheduledList.Single().text);
		gp.GenerateLevels(3, 0);
		Assert.Equal("Warrior, get 100% more cash within the next 24 hours!", Notifications.ScheduledList.Single().text);
	}

	[Fact]
	public void ExpiredWindowsAddNothing()
	{
		// Both bonus windows are saved as ending a minute ago, with each colon in the time written
		// as COLON.
		string past = System.DateTime.Now.AddMinutes(-1).ToString().Replace(":", "COLON");
		ValteRixPlayerPrefs.SetString("inapp_temporary_boost", past);
		ValteRixPlayerPrefs.SetString("bonus_for_a_while", past);
		Money money = Garage();
		// So the pack gives exactly 1000 (2000 + 1000 = 3000), no bonus alert opens, and the bonus
		// total stays at 0.
		IABAndroid.RecordPaidPurchaseForTest("coins1");
		Host.RunSeconds(2);
		Assert.Equal(3000, money.currentMoney);
		Assert.Empty(AlertDialog.Open);
		Assert.Equal(0, NotificationsHandler.totalTemporaryBonus);
	}

	[Fact]
	public void LoggedEventsReachFlurryAndABannerComesAndGoes()
	{
		// The FlurryLog with text logs that text and the empty one logs nothing. Only two events
		// result, and the second comes from starting through the BONUS notification, which is
		// passed as a parameter.
		new GameObject("Log").AddComponent<FlurryLog>().TextToLogAtFlurry = "GarageOpened";
		new GameObject("Empty").AddComponent<FlurryLog>();
		new GameObject("Notifications").AddComponent<NotificationsHandler>();
		Notifications.DeliverForTest("BONUS");
		Host.Frame();
		Assert.Equal(new[] { "GarageOpened", "StartedViaNotification" }, FlurryPlugin.Events.Select(e => e.name));
		Assert.Equal("BONUS", FlurryPlugin.Events[1].parameters["notification"]);

		// The banner is placed at x = (width - height) / 2; on an 800 by 600 screen that is 100.
		IntegrationAds.CreateBanner();
		Host.Frame();
		Assert.True(AdMobAndroid.BannerShown);
		Assert.Equal(AdMobAndroidAd.Banner, AdMobAndroid.BannerType);
		Assert.Equal((Screen.width - Screen.height) / 2, AdMobAndroid.BannerX);
		IntegrationAds.DestroyBanner();
		Assert.False(AdMobAndroid.BannerShown);
	}

	[Fact]
	public void SocialBarOpensThePagesAndTheLikeButtonHidesOnceLiked()
	{
		// Each bar button opens one page and logs one event: more games through MoreGames, and the
		// two social pages through WebBrowser.
		MobBar bar = new GameObject("MobBar").AddComponent<MobBar>();
		foreach (string m in new[] { "DoMoreGames", "DoShareFacebook", "DoShareTwitter" }) Host.Tap(Button(bar, m));
		Assert.Equal(new[] { "http://www.racestudio.example/pgam?id=roadwarrior" }, MoreGames.Opened);
		Assert.Equal(new[] { GlobalVars.FacebookPage, GlobalVars.TwitterPage }, WebBrowser.Opened);
		Assert.Equal(new[] { "MoreGames", "ShareFacebook", "ShareTwitter" }, FlurryPlugin.Events.Select(e => e.name));

		FreeStuffButtons free = new GameObject("FreeStuff").AddComponent<FreeStuffButtons>();
		free.tapjoyButton = new GameObject("Tapjoy");
		free.facebookLikeButton = new GameObject("Like");
		free.appCircleButton = new GameObject("AppCircle");
		free.appCircleDisabledButton = new GameObject("AppCircleOff");
		// With spacing 10, the two visible free buttons sit at -5 and 5. Once the like button
		// reports likedAlready, it is hidden and the offer-wall button moves to the centre at 0.
		free.spacing = 10;
		Host.Frame();
		Assert.Equal(new[] { -5f, 5f }, new[] { free.tapjoyButton, free.facebookLikeButton }.Select(b => b.transform.localPosition.x));
		free.facebookLikeButton.AddComponent<GetLikeButton>().likedAlready = true;
		Host.Frame();
		Assert.False(free.facebookLikeButton.active);
		Assert.Equal(0f, free.tapjoyButton.transform.localPosition.x);
	}
}
