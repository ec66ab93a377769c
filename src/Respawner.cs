/*
 * Respawns a target car. If the car's CarControlNoTorque is simulating, WaitForRespawn deactivates
 * the car but not its Particles child, stops three emitters, restores life, waits one second and
 * reactivates the car. The player's car also stays invincible for five seconds while its meshes
 * not named fire blink. After each activation change, weaponChooser.SetIndex is called again with
 * its own index when the race has a definition whose rule is not NoWeapon. The Respawner object
 * destroys itself at the end, even when the car was not simulating.
 */
using UnityEngine;
using System.Collections;

class Respawner : MonoBehaviour {
	public GameObject target;
	
	void Start() {
		StartCoroutine(WaitForRespawn());
	}
	
	IEnumerator WaitForRespawn() {
		CarControlNoTorque carControl = target.GetComponent<CarControlNoTorque>();
		if (carControl.isSimulating) {
			target.SetActiveRecursively(false);
			// The Particles child stays active while the rest of the car is off.
			target.transform.FindChild("Particles").gameObject.SetActiveRecursively(true);
			carControl.boostParticleSystem.emit = false;
			carControl.boostParticleSystem2.emit = false;
			carControl.smokeParticleSystem.emit = false;
			
			// Life is restored unless the race uses the BonusTrack rule and the car is not the
			// player's; with no race definition, it is always restored.
			if (!RaceSettings.Instance.raceDefinition || RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.BonusTrack || target == SinglePlayerRaceControl.instance.GetPlayerCar()) {
				target.GetComponent<Destructible>().SetCurrentToMax();
			}
			if (target == SinglePlayerRaceControl.instance.GetPlayerCar()) {
				target.GetComponent<Destructible>().invincible = true;
			}
			
			if (RaceSettings.Instance.raceDefinition && RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.NoWeapon && carControl.weaponChooser != null) {
				carControl.weaponChooser.SetIndex(carControl.weaponChooser.index);
			}
	
			yield return new WaitForSeconds(1f);
			target.active = true;
			target.SetActiveRecursively(true);
			if (RaceSettings.Instance.raceDefinition && RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.NoWeapon && carControl.weaponChooser != null) {
				carControl.weaponChooser.SetIndex(carControl.weaponChooser.index);
			}
			
			if (target == SinglePlayerRaceControl.instance.GetPlayerCar()) {
				StartCoroutine(FlickerCar(5));
	            // FlickerCar runs alongside this five second wait.
	            yield return new WaitForSeconds(5f);
				target.GetComponent<Destructible>().invincible = false;
				if (RaceSettings.Instance.raceDefinition && RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.NoWeapon && carControl.weaponChooser != null) {
					carControl.weaponChooser.SetIndex(carControl.weaponChooser.index);
				}
				// Meshes are turned back on here in case the blinking left them hidden when the
				// wait ended.
				foreach (MeshRenderer mesh in target.GetComponentsInChildren<MeshRenderer>()) {
					if (mesh.name != "fire") {
						mesh.renderer.enabled = true;
					}
				}
			}
			yield return null;
		}
		Destroy(gameObject);
	}
	
	IEnumerator FlickerCar(float duration) {
		CarControlNoTorque carControl = target.GetComponent<CarControlNoTorque>();
		float time = 0;
		while (time < duration) {
			foreach (MeshRenderer mesh in target.GetComponentsInChildren<MeshRenderer>()) {
				if (mesh.name != "fire") {
					mesh.renderer.enabled = false;
				}
			}
			time += Time.deltaTime;
			yield return null;
			foreach (MeshRenderer mesh in target.GetComponentsInChildren<MeshRenderer>()) {
				if (mesh.name != "fire") {
					mesh.renderer.enabled = true;
				}
			}
			if (RaceSettings.Instance.raceDefinition && RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.NoWeapon && carControl.weaponChooser != null) {
				carControl.weaponChooser.SetIndex(carControl.weaponChooser.index);
			}
			time += Time.deltaTime;
			yield return null;
			// After each hide and show, the pause is floor(2 × (time − 1)) frames. Below a time of
			// 1.5 there is no pause, and at a time of 3 it is 4 frames, so the blinking slows as
			// the five seconds pass.
			for (int i = 0; i < Mathf.FloorToInt(2 * (time - 1)); i++) {
				time += Time.deltaTime;
				yield return null;
			}
		}
		yield return null;
	}
}
