/*
 * Drives one garage upgrade button, chosen by its GameObject name: Weapon, Boost, Armor or Speed.
 * LoadUpgradesFromUsedData reads the current car's level from GarageGUI, works out the next cost
 * (int.MaxValue at the last level) and fills the progress bar. OnMoneyChange then sets the
 * button's label, colour and click target. A click on an owned car opens the Woman confirmation.
 * OnConfirmation raises the level, saves and reloads, and only then charges the old cost through
 * Money.UpdateMoney, which refreshes every button.
 */
using UnityEngine;

public class Upgrades : MonoBehaviour {
	private Progress upgradeProgress;
	private int currentLevel;
	private GarageGUI garageGUI;
	private int upgradeCost;
	private UIButton button;
	private int initialLevel;
	private int levelCount;

	void Awake() {
		garageGUI = transform.root.GetComponent<GarageGUI>();
		upgradeProgress = transform.FindChild("UpgradeProgress").GetComponent<Progress>();
		button = GetComponent<UIButton>();
	}
	void Start() {
		garageGUI.LoadUsedParts();
		LoadUpgradesFromUsedData();
		OnMoneyChange();
		// A GlobalVars.suggestion matching this button opens its confirmation at once unless the
		// upgrade is maxed, and is then cleared so it fires only once.
		if (GlobalVars.suggestion==name && upgradeCost<int.MaxValue) {
			onClick ();
			GlobalVars.suggestion = string.Empty;
		}
	}
	public void LoadUpgradesFromUsedData() {
		CarInstantiator carInstantiator = garageGUI.carInstantiator;
		CarInstantiatorData carData = carInstantiator.GetCar(garageGUI.currentCar);
		initialLevel = 0;
		if (name=="Weapon") {
			initialLevel = 0;
			// Weapons have weaponUpgradesCount upgrades plus the base level, and boss cars always
			// show the weapon maxed.
			levelCount = carInstantiator.weaponUpgradesCount+1;
			currentLevel = garageGUI.usedWeaponLevel;
			if (garageGUI.GetCarType(garageGUI.currentCar)==CarType.BOSS) {
				currentLevel = levelCount-1;
			}
			upgradeCost = currentLevel==levelCount-1?int.MaxValue:carInstantiator.weapons[garageGUI.usedWeaponIndex].upgradeCost;
		}
		else if (name=="Boost") {
			initialLevel = carData.initialBoostLevel;
			levelCount = carData.boostUpgradeTable.Length;
			currentLevel = garageGUI.usedParts[garageGUI.currentCar].boostUpgradeLevel;
			// Table index 0 is the base level, so the next cost is the entry at currentLevel+1.
			upgradeCost = currentLevel==levelCount-1?int.MaxValue:carData.boostUpgradeTable[currentLevel+1].cost;
		}
		else if (name=="Armor") {
			initialLevel = carData.initialArmorLevel;
			levelCount = carData.armorUpgradeTable.Length;
			currentLevel = garageGUI.usedParts[garageGUI.currentCar].armorUpgradeLevel;
			upgradeCost = currentLevel==levelCount-1?int.MaxValue:carData.armorUpgradeTable[currentLevel+1].cost;
		}
		else if (name=="Speed") {
			initialLevel = carData.initialSpeedLevel;
			levelCount = carData.speedUpgradeTable.Length;
			currentLevel = garageGUI.usedParts[garageGUI.currentCar].speedUpgradeLevel;
			upgradeCost = currentLevel==levelCount-1?int.MaxValue:carData.speedUpgradeTable[currentLevel+1].cost;
		}
		// The bar adds the car's starting level: with initialLevel 1, a table length of 4 and
		// level 2, it shows 3 of 4.
		upgradeProgress.SetValue(currentLevel + initialLevel, levelCount + initialLevel - 1);
		OnMoneyChange();
	}

	void onClick() {
		if (garageGUI.ownedParts[garageGUI.currentCar].isCarOwned) {
			string newName;
			// Speed is shown to the player as Engine.
			if (name == "Speed") {
				newName = "Engine";
			}
			else {
				newName = name;
			}
			Woman.Instance.Show(gameObject, (newName + " Upgrade").ToUpper(), upgradeCost);
		}
	}

	private void OnConfirmation() {
		currentLevel ++;
		// The cost is copied before LoadUpgradesFromUsedData recomputes it for the next level, so
		// the player pays the price that was shown, not the following one.
		int upgradeCost = this.upgradeCost;
		if (name=="Weapon") {
			// Weapon events leave out the car index.
			FlurryPlugin.LogEvent(Woman.Instance.caller.name + "UpgradedToLevel" + currentLevel,false);
			garageGUI.usedWeaponLevel=currentLevel;
		}
		else if (name=="Boost") {
			FlurryPlugin.LogEvent(Woman.Instance.caller.name + "Car"+garageGUI.currentCar+"UpgradedToLevel"+currentLevel,false);
			garageGUI.usedParts[garageGUI.currentCar].boostUpgradeLevel = currentLevel;
		}
		else if (name=="Armor") {
			FlurryPlugin.LogEvent(Woman.Instance.caller.name + "Car"+garageGUI.currentCar+"UpgradedToLevel"+currentLevel,false);
			garageGUI.usedParts[garageGUI.currentCar].armorUpgradeLevel = currentLevel;
		}
		else if (name=="Speed") {
			FlurryPlugin.LogEvent(Woman.Instance.caller.name + "Car"+garageGUI.currentCar+"UpgradedToLevel"+currentLevel,false);
			garageGUI.usedParts[garageGUI.currentCar].speedUpgradeLevel = currentLevel;
		}
		garageGUI.SaveUsedDataToValterixPlayerPrefs();
		LoadUpgradesFromUsedData();
		
		
		// Charging last makes UpdateMoney refresh this button with the new level and cost.
		Money.Instance.UpdateMoney(-upgradeCost);
	}
	
	private void OnRejection() {
	}

	public void OnMoneyChange() {
		if (currentLevel==levelCount - 1) {
			button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			button.Text = "MAX";
			button.spriteText.SetColor(GlobalVars.yellowColor);
		}
		else {
			button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			button.Text = Money.FormattedMoney(upgradeCost);
			// Affordable buttons call onClick, and the others reroute to Money.BuyCoins so a tap
			// opens the coin shop.
			if ((Money.Instance.currentMoney)>=upgradeCost) {
				button.spriteText.SetColor(GlobalVars.greenColor);
				button.scriptWithMethodToInvoke = this;
				button.methodToInvoke = "onClick";
			}
			else {
				button.spriteText.SetColor(GlobalVars.redColor);
				button.scriptWithMethodToInvoke = Money.Instance;
				button.methodToInvoke = "BuyCoins";
			}
		}
	}
	public bool CanBeBoughtNow() {
		// At the last level the cost is int.MaxValue, so this is false unless money equals that
		// maximum.
		return (Money.Instance.currentMoney)>=upgradeCost;
	}
}
