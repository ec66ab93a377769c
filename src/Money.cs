/*
 * Keeps the player's money, saves it under "Money" in ValteRixPlayerPrefs with 2000 as the first
 * value, and animates the on-screen label toward it. UpdateMoney applies a change, saves it, and
 * tells every Upgrades, PartButton and Consumable under the shop hierarchy to refresh. Update then
 * counts the shown value toward the real one. A coroutine polls saved store purchases each second
 * outside races and loading, and grants coins or a temporary bonus for new ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Money : MonoBehaviour {
	private static Money instance;
	public int minDelta = 1;
	public float maxTime = 2f;
	public float yOffset = -.85f;
	public GameObject coinShop;
	private int money;
	public int currentShownMoney;
	private int variation;
	public Transform topList;
	public Transform stageList;
	private SpriteText moneyValue;

	public int currentMoney {
		get {
			return money;
		}
	}
	public string FormattedMoney() {
		return FormattedMoney(money);
	}
	public static string FormattedMoney(int val) {
		// "C0" is a currency format with no decimals, using the current culture's symbol.
		return val.ToString("C0");
	}
	void Awake() {
		moneyValue = transform.FindChild("Value").GetComponent<SpriteText>();
		money = ValteRixPlayerPrefs.GetInt("Money", 2000);
		currentShownMoney = money;
		moneyValue.Text = FormattedMoney();
		StartCoroutine(KeepChecking());
	}
	IEnumerator KeepChecking() {
		while (true) {
			if (SinglePlayerRaceControl.instance==null && !LoadScreen.duringLoad) {
				//check if apurchase has been made
				List<StoreKitTransaction> purchaseList = IABAndroid.getAllSavedTransactions();
				int purchaseListCount = purchaseList.Count;
				// The stored count defaults to the current list length, so purchases already
				// present on the first run are not granted; only entries past the saved index are
				// processed.
				int myPurchaseCount = ValteRixPlayerPrefs.GetInt("PurchaseCount", purchaseListCount);
				for (int i=myPurchaseCount;i<purchaseListCount;i++) {
					string id = purchaseList[i].productIdentifier;
					if (id.Contains("coins")) {
						// The last character of the product id names the coin button child; for
						// example, an id ending in "3" grants child "3".
						Transform button = coinShop.transform.Find(id.Substring(id.Length-1));
						button.GetComponent<AddCoins>().GrantItem();
					}
					else if (id.EndsWith("temporarydouble")) {
						GameObject go  = new GameObject("TemporaryBonusInapp");
						AddCoins ac = go.AddComponent<AddCoins>();
						ac.inappType = InappType.TEMPORARY_BONUS;
						ac.GrantItem();
					}
				}
				ValteRixPlayerPrefs.SetInt("PurchaseCount", purchaseListCount);
				ValteRixPlayerPrefs.Save();
			}
			yield return new WaitForSeconds(1);
		}
	}

	public void UpdateMoney(int deltaMoney) {
		money+=deltaMoney;
		// Example: shown value 2000, money drops to 1500, maxTime 2, so |−500/2| = 250 units per
		// second and the label takes about two seconds; minDelta keeps the rate at least 1.
		variation = Mathf.RoundToInt(Mathf.Max(minDelta,Mathf.Abs((money-currentShownMoney)/maxTime)));
		// A balance of zero or below shows red.
		if (money>0) {
			moneyValue.SetColor(GlobalVars.greenColor);
		}
		else {
			moneyValue.SetColor(GlobalVars.redColor);
		}
		ValteRixPlayerPrefs.SetInt("Money", money);
		ValteRixPlayerPrefs.Save();
		// The notified items are searched three levels up, inactive ones included, so hidden
		// panels are refreshed too.
		foreach (Upgrades upg in transform.parent.parent.parent.GetComponentsInChildren<Upgrades>(true)) {
			upg.OnMoneyChange();
		}
		foreach (PartButton part in transform.parent.parent.parent.GetComponentsInChildren<PartButton>(true)) {
			part.OnMoneyChange();
		}
		foreach (Consumable cons in transform.parent.parent.parent.GetComponentsInChildren<Consumable>(true)) {
			cons.OnMoneyChange();
		}
		transform.root.SendMessage("OnUnlockMoneyChange");
	}

	void Update() {
		//changes money label
		if (currentShownMoney != money) {
			// The label moves at least 1 per frame so slow rates still finish, and any overshoot
			// is clamped to money.
			int delta = Mathf.Max( (int)(Mathf.Abs(variation)*Time.deltaTime) , 1);
			if (currentShownMoney<money) {
				currentShownMoney+=delta;
				if (currentShownMoney>money) {
					currentShownMoney=money;
				}
			}
			else if (currentShownMoney>money) {
				currentShownMoney-=delta;
				if (currentShownMoney<money) {
					currentShownMoney=money;
				}
			}
			moneyValue.Text = FormattedMoney(currentShownMoney);
		}
	}
	void LateUpdate() {
		Vector3 pos = transform.position;
		// Keeps the label yOffset away from whichever of the two lists sits lower.
		pos.y = Mathf.Min(stageList.position.y, topList.position.y) + yOffset;
		transform.position = pos;
	}
	
	public void BuyCoins() {
		Instantiate(coinShop);
	}
	public static Money Instance {
		get {
			// This returns null if no "Money" object exists; once found, the reference is cached.
			if(instance==null) {
				GameObject go = GameObject.Find ("Money");
				if (go==null) {
					return null;
				}
				else {
					instance = go.GetComponent<Money>();
					return instance;
				}
			}
			else {
				return instance;
			}
		}
	}
}
