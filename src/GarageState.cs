/*
 * Names the two garage screens: car selection and stage selection.
 */
using UnityEngine;

public enum GarageState
{
	CarSelection,
	StageSelection
}
