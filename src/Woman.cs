/*
 * A single purchase-confirmation prompt found by the GameObject name "Woman". Show records the
 * calling button and brings the panels in. Yes and No are reached by SendMessage; each hides the
 * prompt and sends the caller OnConfirmation or OnRejection. For consumables in stage selection,
 * the boss UI is brought back in.
 */
using UnityEngine;

public class Woman : MonoBehaviour 
{
	private static Woman instance;
	
	public GameObject caller;
	
	public GameObject leftArrow;
	public GameObject rightArrow;
	
	public Vector3 finalPosition;
	public Vector3 speed;
	public GameObject question;
	public WomanState state;
	
	public GameObject garage;
	public GameObject camera;
	
	public GameObject boss;
	
	public void Show(GameObject caller, string itemName, int itemCost)
	{
		// caller must stay set until Yes or No, which use it to send the result back.
		state = WomanState.Selling;
		
		this.caller = caller;
		
		renderer.enabled = true;

	    question.SetActiveRecursively(true);

        question.transform.FindChild("item").GetComponent<SpriteText>().Text = itemName; 
        string valueText = Money.FormattedMoney(itemCost);
        question.transform.FindChild("value").GetComponent<SpriteText>().Text = valueText;

        question.GetComponent<UIPanel>().StartTransition("Bring In Forward");
        Woman.Instance.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		
		leftArrow.active = false;
		rightArrow.active = false;
		
		camera.GetComponent<UIPanel>().StartTransition("Bring In Forward");
	}
	
	private void Yes()
	{
		Hide();
		
		bool canBeBought = false;
		// Affordability is checked again when Yes is pressed. If the money no longer covers the
		// price, the coin purchase opens and the preview is rolled back.
		if(caller.GetComponent<PartButton>())
		{
			canBeBought = caller.GetComponent<PartButton>().CanBeBoughtNow();
		}
		else if(caller.GetComponent<Upgrades>())
		{
			canBeBought = caller.GetComponent<Upgrades>().CanBeBoughtNow();
		}
		else if(caller.GetComponent<Consumable>())
		{
			canBeBought = caller.GetComponent<Consumable>().CanBeBoughtNow();
		}
		else
		{
			Debug.LogError("Caller is no PartButton nor Upgrade nor Consumable");
		}

		if(canBeBought)
		{
			caller.SendMessage("OnConfirmation");
		}
		else
		{
			Money.Instance.BuyCoins();
			caller.SendMessage("OnRejection");
		}

        // After a consumable prompt in stage selection, the boss panel that the prompt covered is
        // brought back in.
        if (caller != null && caller.GetComponent<Consumable>() != null)
        {
            BossUIManager bossUIMan = FindObjectOfType(typeof(BossUIManager)) as BossUIManager;
            if (bossUIMan != null && garage.GetComponent<GarageGUI>().garageState == GarageState.StageSelection)
            {
                bossUIMan.gameObject.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            }
        }
	}
	
	private void No()
	{
		Hide();

        if (caller != null && caller.GetComponent<Consumable>() != null)
        {
            BossUIManager bossUIMan = FindObjectOfType(typeof(BossUIManager)) as BossUIManager;
            if (bossUIMan != null && garage.GetComponent<GarageGUI>().garageState == GarageState.StageSelection)
            {
                bossUIMan.gameObject.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            }
        }

        if (caller)
		{
			// Unity does not deliver SendMessage to an inactive object, so the caller is briefly
			// activated to receive OnRejection and then restored.
			bool active = caller.active;	//tranquilo, essa parte em exclusivo não afeta nada...
			caller.active = true;
			caller.SendMessage("OnRejection");
			caller.active = active;
			caller = null;			//Caso contrário, resolve o bug do Play em que embora sem comprar nada, a grama fica comprada...
		}
	}
	
	public void Hide()
	{
		state = WomanState.Hidden;
		question.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		Woman.Instance.GetComponent<UIPanel>().StartTransition("Dismiss Forward");

		// The camera panel is dismissed in car selection, or in stage selection without a boss.
		// When a boss is set, the panel is brought in from the back instead.
		if(garage.GetComponent<GarageGUI>().garageState == GarageState.CarSelection || (garage.GetComponent<GarageGUI>().garageState == GarageState.StageSelection && boss == null))
		{
			camera.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
		}
		else if (boss != null)
		{
			camera.GetComponent<UIPanel>().StartTransition("Bring In Back");
		}
		
		leftArrow.active = true;
		rightArrow.active = true;
	}
	
	public static Woman Instance
	{
		get 
		{	
			// The lookup by name happens once, and the result is cached in the static field.
			if(instance == null)
			{
				instance = GameObject.Find("Woman").GetComponent<Woman>();
			}
			
			return instance;
		}
	}
	
}
