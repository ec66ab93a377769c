/*
 * Holds serializable per-driver tuning values with their defaults; the class has no behavior of
 * its own, so whatever code reads it gives the numbers their meaning.
 */
using UnityEngine;
using System;

[Serializable]
public class DriverProfile {
	public bool safeDrive;
	public bool targetPlayerOnly;

	public float aggressive = .5f;
	public float cautious = .5f;

	public int saveBoostTarget = 1;
	public int saveAmmoTarget = 2;

	public float speedFactor = 1;
	public float abilityFactor = 1;

	public float drivingAbility = 1;
	public float aimAbility = 1;
	public float pathingAbility = 1;

}
