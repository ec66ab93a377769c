/*
 * Drives a garage button that sells a one-time consumable. Awake restores the purchased flag saved
 * under "Consumable" plus the type name. OnMoneyChange, also run at Start, shows EQUIPPED once the
 * item is bought. Otherwise it shows the price and routes clicks to onClick when the player can
 * afford it, or to the coin store when not. onClick opens the Woman confirmation for this object,
 * and OnConfirmation then logs the purchase, saves the flag and charges the cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class Consumable : MonoBehaviour
{
	public ConsumableType type;
	
	public int consumableCost = 2000;
	private GarageGUI garageGUI;
	private UIButton button;
	private bool isPurchased;

	void Awake()
	{
		garageGUI = transform.root.GetComponent<GarageGUI>();
		button = GetComponent<UIButton>();
		isPurchased = (ValteRixPlayerPrefs.GetInt("Consumable" + type, 0) != 0);
	}
	
	void Start()
	{
		OnMoneyChange();
	}
		
	void onClick()
	{
		if (type == ConsumableType.Boost)
			Woman.Instance.Show( this.gameObject, "N2O Tank Consumable", consumableCost );
		else
			Woman.Instance.Show( this.gameObject, type.ToString() + " Consumable", consumableCost );
		BossUIManager localBoss = GameObject.FindObjectOfType(typeof(BossUIManager)) as BossUIManager;
		// If a boss panel exists in the scene, it is dismissed when the confirmation opens.
		if(localBoss!=null)localBoss.gameObject.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}
	
	void OnConfirmation()
	{
		Dictionary<string,string> eventParameters = new Dictionary<string,string>();
		eventParameters["consumable"] = type.ToString();
		FlurryPlugin.LogEventWithParameters("Consumable",eventParameters,false);
		
		isPurchased = true;
		// The saved flag is what lets Awake restore the EQUIPPED state on the next load.
		ValteRixPlayerPrefs.SetInt("Consumable" + type, 1);
		garageGUI.SaveUsedDataToValterixPlayerPrefs();
		Money.Instance.UpdateMoney(-consumableCost);
	}
	
	void OnRejection()
	{
	}
	
	public void OnMoneyChange()
	{
		if (isPurchased)
		{
			button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			button.Text = "EQUIPPED";
			button.spriteText.SetColor(GlobalVars.yellowColor);
		}
		else
		{
			button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			button.Text = Money.FormattedMoney(consumableCost);
			// Equal money counts as affordable, so a cost of 2000 with exactly 2000 in hand turns
			// the price green.
			if (Money.Instance.currentMoney >= consumableCost)
			{
				button.spriteText.SetColor(GlobalVars.greenColor);
				button.scriptWithMethodToInvoke = this;
				button.methodToInvoke = "onClick";
			}
			else
			{
				button.spriteText.SetColor(GlobalVars.redColor);
				button.scriptWithMethodToInvoke = Money.Instance;
				button.methodToInvoke = "BuyCoins";
			}
		}
	}
	
	public bool CanBeBoughtNow()
	{
		return Money.Instance.currentMoney >= consumableCost;
	}
}
