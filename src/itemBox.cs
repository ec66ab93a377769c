/*
 * When the player's car collects a box, the shared HUD icon is shown and spun. After a delay, an
 * item is picked (forced by the race's special rule or chosen at random), the icon is turned to
 * face it, and the item is applied. The icon is hidden once a second delay has passed.
 */
using UnityEngine;
using System.Collections;

public class ItemBox : MonoBehaviour {
	public float secondsToStop;
	private GameObject item_box_HUD;
	private ConstantRotation constantRotation;	
	
	/// <summary>
	/// The order matters: each value times 90 gives the HUD yaw (money 0, life 90, special weapon
	/// 180, ammo 270), and Random.Range(0, 4) covers exactly these four values.
	/// </summary>
	private enum Items {
		money,
		lifePoints,
		specialWeapon,
		ammo
	}
	
	public AudioClip randomizingSound;
	public AudioClip moneySound;
	public AudioClip repairSound;
	public AudioClip specialWeaponSound;
	public AudioClip ammoSound;
	
	public float secondsToStartDeaccelerating = 2.0f;
	public float secondsToHide = 2.0f;
	
	public int moneyBonus = 1;
	public float lifeBonusPercentage = 0.2f;
	public float ammoBonusPercentage = 0.2f;
	
	private void Start(){
		item_box_HUD = GameObject.Find("item_box_HUD");
		constantRotation = item_box_HUD.GetComponent<ConstantRotation>();
	}
	
	IEnumerator OnCollect(Transform car){
		// Cars other than the player's collect nothing.
		if(car.gameObject != SinglePlayerRaceControl.instance.GetPlayerCar()){
			yield break;
		}
		
		if(randomizingSound){
			AudioSource.PlayClipAtPoint(randomizingSound, Vector3.zero);
		}
		
		item_box_HUD.renderer.enabled = true;
		constantRotation.isRotating = true;
		yield return new WaitForSeconds(secondsToStartDeaccelerating);
		Items item;
		if(RaceSettings.Instance.raceDefinition && RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.NoWeapon){
			// only money, in this special case
			item = Items.money;
		}
		else if(RaceSettings.Instance.raceDefinition && RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.BonusTrack){
			// only ammo, in this special case
			item = Items.ammo;
		}
		else{
			// The integer overload excludes its maximum, so this returns 0 to 3.
			item = (Items)Random.Range(0, 4);
		}
		// For example, ammo (3) turns the icon to 270 degrees.
		item_box_HUD.transform.eulerAngles = new Vector3(0, (int)item * 90, 0);
		constantRotation.isRotating = false;
		ApplyItem(car, item);
		yield return new WaitForSeconds(secondsToHide);
		item_box_HUD.renderer.enabled = false;
	}
	
	private void ApplyItem(Transform car, Items item){
		switch(item){
		case Items.money:
			car.GetComponent<CarStatsInRace>().moneyBoxCount += moneyBonus;
			if(moneySound){
				AudioSource.PlayClipAtPoint(moneySound, Vector3.zero);
			}
			break;
		case Items.lifePoints:
			Destructible destructible = car.GetComponent<Destructible>();
			// Rounding up gives at least one point: maxLife 101 times 0.2 is 20.2, which restores
			// 21.
			destructible.ChangeLife(Mathf.CeilToInt(destructible.maxLife * lifeBonusPercentage));
			if(repairSound){
				AudioSource.PlayClipAtPoint(repairSound, Vector3.zero);
			}
			break;
		case Items.specialWeapon:
			CarUseOne carWeaponChanger = car.transform.FindChild("Weapon").GetComponent<CarUseOne>();
			// Slot 1 gets a single shot. When the car has two options, the WeaponFire on slot 0 is
			// then disabled.
			carWeaponChanger.SetIndex(1);
			carWeaponChanger.GetSelected().GetComponent<WeaponFire>().ChangeAmmo(1);
			if(carWeaponChanger.options.Length>1){
				carWeaponChanger.GetOption(0).GetComponent<WeaponFire>().OnDisable();
			}
			if(specialWeaponSound){
				AudioSource.PlayClipAtPoint(specialWeaponSound, Vector3.zero);
			}
			break;
		case Items.ammo:
			CarUseOne carWeaponChanger2 = car.transform.FindChild("Weapon").GetComponent<CarUseOne>();
			
			WeaponFire primaryWeaponFireScript = carWeaponChanger2.GetOption(0).GetComponent<WeaponFire>();
			// if car has 2 weapon options (weapon index 0 is Primary, and 1 is Secondary)
			if(carWeaponChanger2.options.Length > 1){
				// increase only the primary weapon ammo
				primaryWeaponFireScript.ChangeAmmo(Mathf.CeilToInt(primaryWeaponFireScript.maxAmmo * ammoBonusPercentage));
			}
			else{
				// bonus for the mandatory gun
				primaryWeaponFireScript.ChangeAmmo(1);
			}
			if(ammoSound){
				AudioSource.PlayClipAtPoint(ammoSound, Vector3.zero);
			}
			break;
		}
	}
}
