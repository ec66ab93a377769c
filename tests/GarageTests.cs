/*
 * Drives a built garage scene through taps, frames and saved preferences, and checks what the
 * player sees and what gets saved. It covers browsing cars, buying cars, parts, upgrades and
 * consumables, the wallet display, and falling back to the coin shop. Most tests seed saves
 * through Serialization and ValteRixPlayerPrefs before Open, then act through Tap so each step
 * also advances one frame.
 */
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
	GarageScene g;

	/// <summary>
	/// Runs two frames after building so assertions see the scene after its start-up; tests that
	/// must change the scene before its first frame call GarageScene.Build directly.
	/// </summary>
	GarageScene Open() { g = GarageScene.Build(); Host.RunFrames(2); return g; }

	static CarData Used(int car) { return new CarData { carIndex = car, speedUpgradeLevel = 0, boostUpgradeLevel = 0, armorUpgradeLevel = 0 }; }

	void Tap(Component c) { Assert.True(Host.Tap(c), c.name + " takes no tap"); Host.Frame(); }

	/// <summary>
	/// Text of the item label on Woman.Instance.question while its state is Selling, and null
	/// otherwise, so null means nothing is on offer.
	/// </summary>
	string Offered { get { return Woman.Instance.state == WomanState.Selling ? Woman.Instance.question.transform.Find("item").GetComponent<SpriteText>().Text : null; } }

	[Fact]
	public void ArrowsShowEachCarWithItsSavedPartsAndWhyItCannotBeBought()
	{
		CarData car1 = Used(1);
		// Colour 2 is expected to show as blue, and accessoriesMask 2 sets only bit 1, so
		// Accessory1 is on and Accessory0 off.
		car1.colorIndex = 2; car1.decalIndex = 1; car1.accessoriesMask = 2; car1.wheelIndex = 1;
		Serialization.SaveCarData(new[] { Used(0), car1 });
		ValteRixPlayerPrefs.SetInt("CurrentCar", 1);
		ValteRixPlayerPrefs.SetInt("CurrentWeapon", 2);
		Open();

		Assert.Equal(1, g.gui.currentCar);
		Assert.Equal(Color.blue, g.Car.Find("BodyGraphics/Front").GetComponent<PackedSprite>().color);
		Assert.True(g.Car.Find("Decals/Decal1").gameObject.active);
		Assert.True(g.Car.Find("Accessories/Accessory1").gameObject.active);
		Assert.False(g.Car.Find("Accessories/Accessory0").gameObject.active);
		Assert.EndsWith("1", g.Car.Find("Wheels").GetChild(0).name);
		Assert.EndsWith("2", g.Car.Find("Weapon").GetChild(0).name);
		Assert.Equal(Money.FormattedMoney(500), g.unlock.Text);
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, g.unlock.controlState);

		// Browsing saves the shown car at once; car 2 needs car 1 first, so its button is
		// disabled.
		Tap(g.right);
		Assert.Equal(2, Saved("CurrentCar"));
		Assert.Equal("UNLOCK  CAR 1  FIRST", g.gui.prerequisite.GetComponent<UIPanelTab>().Text);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, g.unlock.controlState);

		// From car 2, three steps left go to 1, then 0, then wrap to 11.
		for (int i = 0; i < 3; i++) Tap(g.left);
		Assert.Equal(11, g.gui.currentCar);
		// The social car's button shows the sign-in screen; declining hides it.
		Tap(g.unlock);
		Assert.True(g.gui.welrolinScreen.active);
		Tap(g.gui.welrolinScreen.GetComponent<WelrolinScreen>().declineBtn);
		Assert.False(g.gui.welrolinScreen.active);
		Tap(g.left);
		Assert.Equal(10, g.gui.currentCar);
		Assert.Equal("NOT FOR SALE", g.unlock.Text);
		Assert.Equal("DEFEAT  CAR 10", g.gui.prerequisite.GetComponent<UIPanelTab>().Text);
		// Car 10 cannot be bought, yet browsing to it still saved it as current.
		Assert.False(Host.Tap(g.unlock));
		Assert.Equal(10, Saved("CurrentCar"));
	}

	[Fact]
	public void UnlockBuysTheNextCarWithEnoughMoneyAndOpensTheCoinShopWithout()
	{
		ValteRixPlayerPrefs.SetInt("Money", 499);
		Open();
		Tap(g.right);
		Tap(g.unlock);
		Assert.NotNull(GameObject.Find("CoinShop(Clone)"));
		Assert.False(g.gui.ownedParts[1].isCarOwned);

		// Topping up from 499 to exactly 500 lets the same tap buy car 1, leaving 0 and hiding the
		// button.
		g.money.UpdateMoney(1);
		Tap(g.unlock);
		Assert.True(Serialization.LoadCarOwnedData()[1].isCarOwned);
		Assert.Equal(0, Saved("Money"));
		Assert.False(g.unlock.gameObject.active);
	}

	[Fact]
	public void PartIsPreviewedOfferedTakenBackOnNoBoughtOnYesAndAnOwnedOneFittedAtOnce()
	{
		CarOwnedData owned = new CarOwnedData { isCarOwned = true, colorsMask = 1, stripsMask = 2 };
		Serialization.SaveCarOwnedData(new[] { owned });
		Open();
		CarUseOne decals = g.Car.Find("Decals").GetComponent<CarUseOne>();

		// Decal 0 is not owned, so tapping fits it as a preview and offers it, labelled from 1; No
		// takes it off again, back to index -1.
		Tap(g.Part("Decal 0"));
		Assert.Equal(0, decals.index);
		Assert.Equal("DECAL 1", Offered);
		Tap(g.no);
		Assert.Equal(-1, decals.index);
		Assert.Null(Offered);

		Tap(g.Part("Decal 0"));
		Tap(g.yes);
		Assert.Equal(0, decals.index);
		// Yes pays the decal's 200, saves it fitted, sets bit 0 of decalsMask and blanks the
		// part's price label.
		Assert.Equal(2000 - 200, Saved("Money"));
		Assert.Equal(0, Serialization.LoadCarData()[0].decalIndex);
		Assert.True(CarOwnedData.getMaskIndex(Serialization.LoadCarOwnedData()[0].decalsMask, 0));
		Assert.Equal("", g.Part("Decal 0").Text);

		// stripsMask 2 owns strip 1, so it is fitted and saved without an offer.
		Tap(g.Part("Strip 1"));
		Assert.Null(Offered);
		Assert.Equal(1, g.Car.Find("Strips").GetComponent<CarUseOne>().index);
		Assert.Equal(1, Serialization.LoadCarData()[0].stripIndex);
	}

	[Fact]
	public void UpgradeRaisesTheLevelForTheTablesCostAndShowsMaxAtTheTop()
	{
		CarData car0 = Used(0);
		car0.armorUpgradeLevel = 4;
		Serialization.SaveCarData(new[] { car0 });
		Open();
		Assert.Equal("MAX", g.Bar("Armor").Text);
		Assert.False(Host.Tap(g.Bar("Armor")));

		Tap(g.Bar("Speed"));
		Assert.Equal("ENGINE UPGRADE", Offered);
		Tap(g.yes);
		Assert.Equal(1, Serialization.LoadCarData()[0].speedUpgradeLevel);
		// The first engine level costs 1000, and the bar then shows the next level's 1500.
		Assert.Equal(2000 - 1000, Saved("Money"));
		Assert.Equal(Money.FormattedMoney(1500), g.Bar("Speed").Text);
	}

	[Fact]
	public void ConsumableBoughtOnYesIsSavedAndEquipped()
	{
		Open();
		Tap(g.Bar("ConsumableBoost"));
		Assert.Equal("N2O Tank Consumable", Offered);
		Tap(g.yes);
		Assert.Equal(1, Saved("ConsumableBoost"));
		Assert.Equal(0, Saved("Money"));
		Assert.Equal("EQUIPPED", g.Bar("ConsumableBoost").Text);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, g.Bar("ConsumableBoost").controlState);
	}

	[Fact]
	public void WalletStartsAt2000CountsTheShownFigureSavesAndRecoloursPrices()
	{
		Open();
		SpriteText weapon3 = g.Part("Weapon 3").transform.Find("control_text").GetComponent<SpriteText>();
		Assert.Equal(2000, g.money.currentShownMoney);
		Assert.Equal(GlobalVars.redColor, weapon3.color);

		// UpdateMoney saves the new total and recolours prices at once, but the shown figure
		// counts up: one frame later it is strictly between 2000 and 3000, and by 2.1 s the label
		// reads 3000.
		g.money.UpdateMoney(1000);
		Assert.Equal(3000, Saved("Money"));
		Assert.Equal(GlobalVars.greenColor, weapon3.color);
		Host.Frame();
		Assert.InRange(g.money.currentShownMoney, 2001, 2999);
		Host.RunSeconds(2.1f);
		Assert.Equal(Money.FormattedMoney(3000), g.money.transform.Find("Value").GetComponent<SpriteText>().Text);
	}

	[Fact]
	public void YesWithoutEnoughMoneyOpensTheCoinShopAndTakesThePreviewBack()
	{
		// A double-cash offer is waiting: the garage asks at its start.
		new GameObject("Notifications").AddComponent<NotificationsHandler>();
		Notifications.DeliverForTest("PAIDB");
		Host.Frame();
		// Built without Open so the popup prefab and the coin shop's Money child with AddCoins
		// exist before the first frame.
		g = GarageScene.Build();
		g.gui.inappPopupPrefab = SocialAndCoinsTests.PopupPrefab();
		GameObject label = Child(g.money.coinShop, "Money");
		label.AddComponent<SpriteText>();
		label.AddComponent<AddCoins>();
		Host.RunFrames(2);
		// Weapon 3 costs more than 2000, so Yes opens the coin shop, the preview reverts to weapon
		// 0, and the owned mask and wallet stay unchanged.
		Tap(g.Part("Weapon 3"));
		Assert.EndsWith("3", g.Car.Find("Weapon").GetChild(0).name);
		Tap(g.yes);
		Assert.NotNull(GameObject.Find("CoinShop(Clone)"));
		Assert.EndsWith("0", g.Car.Find("Weapon").GetChild(0).name);
		Assert.Equal(1, g.gui.ownedWeapons);
		Assert.Equal(2000, g.money.currentMoney);

		// With the shop closed, "Get double cash" asks billing for the offer.
		GameObject.Find("CoinShop(Clone)/Money").GetComponent<AddCoins>().Close();
		AlertDialog.ChooseForTest("Get double cash");
		Host.RunFrames(4);
		// Exactly one purchase request goes out; it ends in a Cancelled. popup here, and OK clears
		// AddCoins.ongoingTransaction.
		Assert.EndsWith(".temporarydouble", Assert.Single(IABAndroid.PurchaseRequests));
		Popup popup = (Popup)Object.FindObjectOfType(typeof(Popup));
		Assert.Equal("Cancelled.", popup.text.Text);
		Tap(popup.buttonOK);
		Host.Frame();
		Assert.False(AddCoins.ongoingTransaction);
	}

	[Fact]
	public void AnUnownedCarOffersNoPartOrUpgradeAndDefeatedBossesOwnTheirCars()
	{
		ValteRixPlayerPrefs.SetInt("DefeatedBossCount", 1);
		Open();
		Tap(g.right);
		Tap(g.Part("Decal 0"));
		Tap(g.Bar("Speed"));
		Assert.Null(Offered);
		Assert.Equal(-1, g.Car.Find("Decals").GetComponent<CarUseOne>().index);

		// Five steps left from car 1 pass 0, 11, 10 and 9 to reach 8. With one boss defeated, car
		// 8 counts as owned and hides its unlock button, while car 9 is still not for sale.
		for (int i = 0; i < 5; i++) Tap(g.left);
		Assert.Equal(8, g.gui.currentCar);
		Assert.False(g.unlock.gameObject.active);
		Tap(g.right);
		Assert.Equal("NOT FOR SALE", g.unlock.Text);
	}

	[Fact]
	public void ACarWithoutDescriptionIsNamedAfterItsPrefab()
	{
		g = GarageScene.Build();
		g.gui.carInstantiator.cars[1].description = "";
		Host.Frame();
		Tap(g.right);
		// With no description the label falls back to the prefab name, and the next car's
		// prerequisite text uses the same name.
		Assert.Equal("Car", g.gui.descriptionLabel.Text);
		Tap(g.right);
		Assert.Equal("UNLOCK  Car  FIRST", g.gui.prerequisite.GetComponent<UIPanelTab>().Text);
	}

	[Fact]
	public void OwnedAccessoriesAddUpADecalComesOffAndTheColourStays()
	{
		CarData car0 = Used(0);
		car0.decalIndex = 0;
		Serialization.SaveCarData(new[] { car0 });
		Serialization.SaveCarOwnedData(new[] { new CarOwnedData { isCarOwned = true, colorsMask = 1, decalsMask = 1, accessoriesMask = 3 } });
		Open();
		// All four parts are owned, so none is offered. The accessories add up to mask 3, tapping
		// the fitted decal removes it, and tapping the fitted colour leaves it on.
		foreach (string part in new[] { "Accessory 0", "Accessory 1", "Decal 0", "Color 0" }) Tap(g.Part(part));
		CarData saved = Serialization.LoadCarData()[0];
		Assert.Equal(new[] { 3, -1, 0 }, new[] { saved.accessoriesMask, saved.decalIndex, saved.colorIndex });
		Assert.Null(Offered);
	}

	[Fact]
	public void EachWeaponKeepsItsOwnLevel()
	{
		ValteRixPlayerPrefs.SetInt("OwnedWeapons", 3);
		Open();
		Progress bar = g.Bar("Weapon").transform.Find("UpgradeProgress").GetComponent<Progress>();
		Tap(g.Bar("Weapon"));
		Tap(g.yes);
		// OwnedWeapons 3 owns weapons 0 and 1; weapon 0's first level costs 300 and is saved under
		// its own key.
		Assert.Equal(1, Saved("WeaponLevel0"));
		Assert.Equal(2000 - 300, Saved("Money"));
		Tap(g.Part("Weapon 1"));
		Assert.Equal(1, Saved("CurrentWeapon"));
		// Weapon 1 is still at level 0, so the progress unit lit by weapon 0's level goes dark and
		// comes back on switching back.
		Assert.False(bar.units[0].units[1].renderer.enabled);
		Tap(g.Part("Weapon 0"));
		Assert.True(bar.units[0].units[1].renderer.enabled);
	}
}
