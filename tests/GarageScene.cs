/*
 * Builds the garage scene the garage tests run on. Build takes the car instantiator from Scenes
 * and patches in wheel graphics and arrays. It then creates the camera, GarageGUI with its lists
 * and part icon prefabs, the upgrade bars, consumables, wallet and the Woman dialog, keeping the
 * buttons tests press in public fields. Part, Bar and Car look objects up once frames have run.
 */
using UnityEngine;
using static GameTest;

/// <summary>The garage scene's objects the garage jobs touch, wired as GarageGUI's inspector would. Run a frame to start it.</summary>
public class GarageScene
{
	public GarageGUI gui;
	public Money money;
	public UIButton left, right, unlock, yes, no;

	/// <summary>
	/// Calls inside this class come here rather than to the GameTest.Button imported by using
	/// static, so every button built here starts with empty text.
	/// </summary>
	static UIButton Button(GameObject parent, string name, MonoBehaviour script, string method)
	{
		UIButton b = GameTest.Button(parent, name, script, method);
		b.Text = "";
		return b;
	}

	// A part list icon prefab: a UIListItem invoking its PartButton, with a price text and a selection square.
	static GameObject Icon(string name)
	{
		GameObject icon = Host.Prefab(name);
		UIListItem item = icon.AddComponent<UIListItem>();
		item.Text = "";
		PartButton part = icon.AddComponent<PartButton>();
		GameObject square = Child(icon, "Selected");
		square.AddComponent<MeshRenderer>();
		part.selected = square.AddComponent<PackedSprite>();
		item.scriptWithMethodToInvoke = part;
		item.methodToInvoke = "onClick";
		return icon;
	}

	static GameObject[] Icons(string name, int count)
	{
		GameObject[] icons = new GameObject[count];
		for (int i = 0; i < count; i++) icons[i] = Icon(name);
		return icons;
	}

	public static GarageScene Build()
	{
		GarageScene s = new GarageScene();
		CarInstantiator ci = Scenes.CarInstantiator();
		// Missing from Scenes: the "Wheel" graphic GarageGUI.Update spins (boss cars keep the prefab's wheels),
		// a second wheel to buy, and the runtime wheels array (a serialized array is never null in the engine).
		Child(ci.wheels[0].gameObject, "Wheel");
		// Both entries are the same wheel object, so the wheel list has a second item to buy.
		ci.wheels = new[] { ci.wheels[0], ci.wheels[0] };
		GameObject full = ci.cars[0].fullCar;
		// Each child of the full car's Wheels gets a Wheel graphic, and the empty RuntimeWheel
		// array keeps that field from being null.
		foreach (Transform w in full.transform.Find("Wheels")) Child(w.gameObject, "Wheel");
		full.GetComponent<CarControlNoTorque>().wheels = new RuntimeWheel[0];

		new GameObject("Main Camera").AddComponent<Camera>();
		GameObject root = new GameObject("Garage");
		GarageGUI gui = s.gui = root.AddComponent<GarageGUI>();
		gui.carInstantiator = ci;
		gui.engineSounds = new[] { AudioClip.Create("Engine", 1f) };
		gui.welrolinScreen = Child(root, "WelrolinScreen");
		WelrolinScreen signIn = gui.welrolinScreen.AddComponent<WelrolinScreen>();
		// With a null script and an empty method name, these buttons invoke nothing.
		signIn.acceptBtn = Button(gui.welrolinScreen, "Accept", null, "");
		signIn.declineBtn = Button(gui.welrolinScreen, "Decline", null, "");
		GameObject ui = Child(root, "UI");
		GameObject lists = Child(ui, "Lists");
		gui.topList = Child(lists, "TopList").AddComponent<UIScrollList>();
		gui.topList.gameObject.AddComponent<UIPanel>();
		GameObject stageList = Child(lists, "StageList");
		// One icon is made per instantiator weapon and per wheel entry, which gives two wheel
		// icons.
		gui.weaponIcons = Icons("Weapon", ci.weapons.Length);
		gui.wheelIcons = Icons("Wheel", ci.wheels.Length);
		gui.colorIcons = Icons("Color", 3);
		gui.accessoryIcon = Icon("Accessory");
		gui.stripIcon = Icon("Strip");
		gui.decalIcon = Icon("Decal");
		gui.unlock = (s.unlock = Button(ui, "Unlock", null, "")).gameObject;
		gui.prerequisite = Child(ui, "Prerequisite");
		gui.prerequisite.AddComponent<UIPanelTab>();
		gui.descriptionLabel = Child(ui, "Description").AddComponent<UIPanelTab>();
		gui.goButton = Button(ui, "GoButton", null, "").gameObject;
		gui.goButton.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>();

		// Upgrade bars (Weapon first: PartButton reads upgradeBars[0]) with 10-unit progress bars.
		string[] bars = { "Weapon", "Speed", "Boost", "Armor" };
		gui.upgradeBars = new GameObject[bars.Length];
		for (int b = 0; b < bars.Length; b++)
		{
			GameObject bar = gui.upgradeBars[b] = Child(ui, bars[b]);
			// Each bar, consumable and the wallet is built inactive and switched on after its
			// script is added, so the script first runs with all its children in place.
			bar.active = false;
			bar.AddComponent<UIButton>().Text = "";
			Progress progress = Child(bar, "UpgradeProgress").AddComponent<Progress>();
			// Ten units per bar, each holding two sprite transforms.
			progress.units = new ProgressBarUnit[10];
			for (int u = 0; u < 10; u++)
			{
				progress.units[u] = Child(progress.gameObject, "Unit" + u).AddComponent<ProgressBarUnit>();
				for (int k = 0; k < 2; k++)
				{
					GameObject sprite = Child(progress.units[u].gameObject, "Sprite" + k);
					sprite.AddComponent<MeshRenderer>();
					progress.units[u].units[k] = sprite.transform;
				}
			}
			bar.AddComponent<Upgrades>();
			bar.active = true;
		}
		foreach (ConsumableType type in new[] { ConsumableType.Shield, ConsumableType.Missiles, ConsumableType.Boost })
		{
			GameObject c = Child(ui, "Consumable" + type);
			c.active = false;
			c.AddComponent<UIButton>().Text = "";
			c.AddComponent<Consumable>().type = type;
			c.active = true;
		}

		// The wallet sits three levels under the root, whence Money.UpdateMoney reaches the price buttons.
		GameObject moneyObject = Child(Child(lists, "TopBar"), "Money");
		moneyObject.active = false;
		Child(moneyObject, "Value").AddComponent<SpriteText>();
		s.money = moneyObject.AddComponent<Money>();
		s.money.topList = gui.topList.transform;
		s.money.stageList = stageList.transform;
		s.money.coinShop = Host.Prefab("CoinShop");
		moneyObject.active = true;

		GameObject womanObject = new GameObject("Woman");
		womanObject.AddComponent<MeshRenderer>();
		womanObject.AddComponent<UIPanel>();
		Woman woman = womanObject.AddComponent<Woman>();
		// The Woman gets the garage root, a camera panel, and a question panel with item and value
		// texts; Yes and No call her methods of those names.
		woman.garage = root;
		woman.camera = Child(womanObject, "CameraPanel");
		woman.camera.AddComponent<UIPanel>();
		woman.question = Child(womanObject, "Question");
		woman.question.AddComponent<UIPanel>();
		Child(woman.question, "item").AddComponent<SpriteText>();
		Child(woman.question, "value").AddComponent<SpriteText>();
		s.yes = Button(woman.question, "Yes", woman, "Yes");
		s.no = Button(woman.question, "No", woman, "No");
		// The arrows call GarageGUI.onLeftArrow and onRightArrow, and are also handed to the
		// Woman.
		woman.leftArrow = (s.left = Button(ui, "LeftArrow", gui, "onLeftArrow")).gameObject;
		woman.rightArrow = (s.right = Button(ui, "RightArrow", gui, "onRightArrow")).gameObject;
		return s;
	}

	/// <summary>The part list button of that name ("Decal 0", "Color 1", ...).</summary>
	public UIListItem Part(string name)
	{
		// The name is looked up across the whole scene, not only under the garage root.
		return GameObject.Find(name).GetComponent<UIListItem>();
	}

	/// <summary>
	/// Paths under UI, such as Speed or ConsumableBoost, name the upgrade bars and consumables
	/// built above.
	/// </summary>
	public UIButton Bar(string name) { return gui.transform.Find("UI/" + name).GetComponent<UIButton>(); }

	/// <summary>
	/// The transform of the car GarageGUI currently shows, found by its currentCar index into
	/// carList.
	/// </summary>
	public Transform Car { get { return gui.carList[gui.currentCar]; } }
}
