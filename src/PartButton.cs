/*
 * Drives one garage shop button whose GameObject name gives a part type and index. The button
 * shows the part's price and whether the part is in use. A click on an owned part toggles its use,
 * saves it and reapplies it. A click on an unowned part for an owned car previews the part on the
 * car and opens the Woman prompt with this object as caller. The prompt later sends back
 * OnConfirmation or OnRejection. A cost of int.MaxValue marks an owned part.
 */
using UnityEngine;

public class PartButton : MonoBehaviour 
{

	private GarageGUI garageGUI;
	private int cost;
	private int partIndex;
	private string partType;
	public PackedSprite selected;
	private string description;
	
	void Start() 
	{
		garageGUI = transform.root.GetComponent<GarageGUI>();
		// Example: a name of "Color 3" gives partType "Color" and partIndex 3; the name needs a
		// second space-separated field that parses as an int.
		string[] split = name.Split(' ');	//name = Type Index
		partType = split[0];
		partIndex = int.Parse(split[1]);
		SetSquareIfUsed();
		CheckCost();
		OnMoneyChange();
		
		// When the global suggestion names this button, it is clicked once and the suggestion is
		// cleared so it does not fire again.
		if(GlobalVars.suggestion == name)
		{
			onClick();
			GlobalVars.suggestion = string.Empty;
		}
	}
	
	public void CheckCost()
	{
		if(partType == null) { return; }
		 
		if(isAlreadyOwned())
		{
			// int.MaxValue marks an owned part; OnMoneyChange then blanks the label instead of
			// printing a price.
			cost = int.MaxValue;
			GetComponent<UIListItem>().Text = string.Empty;
		}
		else
		{
			if(partType == "Accessory") 
			{ 
				cost = garageGUI.carInstantiator.accessoryCost; 
				// Labels count from 1, so partIndex 0 shows as "COLOR 1" after the ToUpper below.
				description = "Accessory  " + (partIndex + 1);
			}
			else if(partType == "Color") 
			{ 
				cost = garageGUI.carInstantiator.colorCost; 
				description = "Color " + (partIndex + 1);
			}
			else if(partType == "Decal") 
			{ 
				cost = garageGUI.carInstantiator.decalCost; 
				description = "Decal " + (partIndex + 1);
			}
			else if(partType == "Strip") 
			{ 
				cost = garageGUI.carInstantiator.stripCost;
				description = "Stripe " + (partIndex + 1);
			}
			else if(partType == "Weapon") 
			{ 
				WeaponData weaponData = garageGUI.carInstantiator.weapons[partIndex];
				cost = weaponData.purchaseCost;
				description = weaponData.description;
			}
			else if(partType == "Wheel") 
			{
				cost = garageGUI.carInstantiator.wheelCost; 
				description = "Wheel " + (partIndex + 1);
			}
			else
			{
				Debug.LogError("Invalid partType: " + partType + " in " + name);
			}
			
			description = description.ToUpper();
			
			GetComponent<UIListItem>().Text = Money.FormattedMoney(cost);
		}
	}
	
	public void SetSquareIfUsed()
	{
		selected.renderer.enabled = isInUse();
	}
		
	bool isInUse()
	{
		if(garageGUI == null) { return false; }

		CarData usedPart = garageGUI.usedParts[garageGUI.currentCar];
		
		// Accessories are a mask, so several can be in use at once, while the other types hold a
		// single index.
		if(partType == "Accessory") 			return (CarOwnedData.getMaskIndex(usedPart.accessoriesMask, partIndex));

		if(partType == "Color") 				return usedPart.colorIndex == partIndex;
		if(partType == "Decal") 				return usedPart.decalIndex == partIndex;
		if(partType == "Strip") 				return usedPart.stripIndex == partIndex;
		if(partType == "Weapon")				return (garageGUI.usedWeaponIndex == partIndex);
		if(partType == "Wheel") 				return usedPart.wheelIndex == partIndex;
		
		return false;
	}
	
	bool isAlreadyOwned()
	{
		CarOwnedData ownedParts = garageGUI.GetCurrentCarOwnedParts();
		int ownedMask = 0;
		if(partType == "Accessory") 			ownedMask = ownedParts.accessoriesMask;
		else if(partType == "Color") 			ownedMask = ownedParts.colorsMask;
		else if(partType == "Decal") 			ownedMask = ownedParts.decalsMask;
		else if(partType == "Strip") 			ownedMask = ownedParts.stripsMask;
		else if(partType == "Weapon") 			ownedMask = garageGUI.ownedWeapons;
		else if(partType == "Wheel") 			ownedMask = garageGUI.ownedWheels;
		else
		{
			Debug.LogError("Invalid partType (" + partType + ") in " + name);
		}
		
		bool result = false;
		result = CarOwnedData.getMaskIndex(ownedMask, partIndex);

		return result;
	}
	
	void onClick()
	{
		if(isAlreadyOwned())
		{
			// An owned part already in use can be deselected only for Accessory, Strip and Decal;
			// Color, Weapon and Wheel stay selected.
			if(selected.renderer.enabled) //desmarcar
			{
				if(partType == "Accessory" | partType == "Strip" || partType == "Decal")
				{
					SetThisInUsedParts(false);
					selected.renderer.enabled = false;
				}
			}
			else //marcar
			{
				SetThisInUsedParts(true);
				selected.renderer.enabled = true;
			}
			// After a toggle, the full used set is saved and reapplied to the car and to every
			// button.
			Woman.Instance.Hide();
			garageGUI.SaveUsedDataToValterixPlayerPrefs();
			garageGUI.ApplyFromUsedPartsToCarTransform();
			garageGUI.ApplyFromUsedPartsToButtonSelection();
		}
		else if(garageGUI.ownedParts[garageGUI.currentCar].isCarOwned)
		{
			// Any prompt still open is answered "No" first, which sends OnRejection to its earlier
			// caller and undoes that preview.
			Woman.Instance.SendMessage("No");
			
			// Only the visible car changes here; usedParts is untouched until OnConfirmation.
			ApplyThisToCarTransform(true);
			selected.renderer.enabled = true;
			Woman.Instance.Show( this.gameObject, description, cost );
		}
		
		// Runs for weapons whether or not a purchase prompt was opened.
		if(partType == "Weapon")
		{
			//mostrar o fogo...
			garageGUI.carList[garageGUI.currentCar].FindChild("Weapon").GetChild(0).GetComponent<WeaponFire>().ShowFire();
			
			garageGUI.upgradeBars[0].GetComponent<Upgrades>().LoadUpgradesFromUsedData();
			
			if(description != null)
			{
				garageGUI.ShowDescription(description);
			}
		}
	}
	
	void SetThisInUsedParts(bool selectThis)
	{
		CarData usedPart = garageGUI.usedParts[garageGUI.currentCar];	
		
		if(partType == "Accessory") 
		{
			int myMask = usedPart.accessoriesMask;
			CarOwnedData.setMaskIndex(ref myMask, partIndex, selectThis);
			usedPart.accessoriesMask = myMask;
		}
		else if(partType == "Color") 			usedPart.colorIndex = selectThis? partIndex : usedPart.colorIndex;
		else if(partType == "Decal") 			usedPart.decalIndex = selectThis? partIndex : -1;	//-1: no decal
		else if(partType == "Strip") 			usedPart.stripIndex = selectThis? partIndex : -1;	//-1: no strip
		else if(partType == "Weapon") 			
		{
			if(selectThis)
			{
				garageGUI.usedWeaponIndex = partIndex;
				garageGUI.usedWeaponLevel = ValteRixPlayerPrefs.GetInt("WeaponLevel" + partIndex);
				garageGUI.upgradeBars[0].GetComponent<Upgrades>().LoadUpgradesFromUsedData();
			}
		}
		else if(partType == "Wheel") 			if(selectThis) usedPart.wheelIndex = partIndex;
	}
	
	/// <summary>
	/// Changes only the car model shown in the garage, which makes it serve both as preview and as
	/// undo.
	/// </summary>
	void ApplyThisToCarTransform(bool selectThis)
	{
		Transform car = garageGUI.carList[garageGUI.currentCar];
		
		if(partType == "Accessory") 
		{
			CarUseMask accessories = car.FindChild("Accessories").GetComponent<CarUseMask>();
			int myMask = accessories.mask;
			
			CarOwnedData.setMaskIndex(ref myMask, partIndex, selectThis);
			accessories.SetMask(myMask);
		}
		else if(partType == "Color")
		{
			Transform front = car.FindChild("BodyGraphics").FindChild("Front");
			// Out-of-range indexes or a missing Front sprite leave the color unchanged.
			if(front != null && partIndex >= 0 && partIndex < garageGUI.carInstantiator.GetCar(garageGUI.currentCar).colors.Length)
			{
				front.GetComponent<PackedSprite>().SetColor(garageGUI.carInstantiator.GetCar(garageGUI.currentCar).colors[partIndex]);
			}
		}
		else if(partType == "Decal") 			car.FindChild("Decals").GetComponent<CarUseOne>().SetIndex(selectThis? partIndex : -1);
		else if(partType == "Strip") 			car.FindChild("Strips").GetComponent<CarUseOne>().SetIndex(selectThis? partIndex : -1);
		else if(partType == "Weapon")			
		{
			garageGUI.InstantiateWeapon(garageGUI.currentCar, partIndex);
		}
		else if(partType == "Wheel") 			garageGUI.InstantiateWheel(garageGUI.currentCar, partIndex);
	}
	
	void OnRejection()
	{
		// Removes the previewed part before the used data is reapplied.
		ApplyThisToCarTransform(false);
		garageGUI.ApplyFromUsedPartsToCarTransform();	//Tem que aplicar TUDO do Usado no carro, e não apenas a parte desse botão...
		garageGUI.ApplyFromUsedPartsToButtonSelection();	//Tem que aplicar TUDO no Usado, e não apenas a parte desse botão...
		garageGUI.upgradeBars[0].GetComponent<Upgrades>().LoadUpgradesFromUsedData();
	}
	
	void OnConfirmation()
	{
		// The event name is the prompt caller's name with "Bought" appended.
		FlurryPlugin.LogEvent(Woman.Instance.caller.name + "Bought", false);
		
		SetThisInUsedParts(true);	//After buying it, means that it is it NOW, so set used
		
		garageGUI.SetAllUsedAsOwned();	//Atualiza os owned de acordo com o used..., no caso aqui, vai marcar a nova aquisição
		garageGUI.SaveOwnedData();
		garageGUI.SaveUsedDataToValterixPlayerPrefs();
		garageGUI.ApplyFromUsedPartsToCarTransform();
		
		// The cost is kept first because CheckCost now sees the part as owned and sets cost to
		// int.MaxValue.
		int tempCost = cost;
		CheckCost();
		Money.Instance.UpdateMoney(-tempCost);
		garageGUI.ApplyFromUsedPartsToButtonSelection();
	}
	
	public void OnMoneyChange()
	{
		if(garageGUI == null) { return; }
		
		// The price turns green when affordable and not owned, and red otherwise.
		if(CanBeBoughtNow())
		{
			transform.FindChild("control_text").GetComponent<SpriteText>().SetColor(GlobalVars.greenColor);
		}
		else
		{
			transform.FindChild("control_text").GetComponent<SpriteText>().SetColor(GlobalVars.redColor);
		}
		
		if(cost < int.MaxValue)
		{
			GetComponent<UIListItem>().Text = Money.FormattedMoney(cost);
		}
		else
		{
			GetComponent<UIListItem>().Text = string.Empty;
		}
	}
	
	public bool CanBeBoughtNow()
	{
		return (Money.Instance.currentMoney >= cost) && (!isAlreadyOwned());
	}
}
