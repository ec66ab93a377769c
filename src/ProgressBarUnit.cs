/*
 * Switches between two child renderers by state.
 */
using UnityEngine;

public class ProgressBarUnit : MonoBehaviour {

	public Transform[] units = new Transform[2];
	
	public void SetState(ProgressBarStates state)
	{
		// Invisible matches neither check, so both renderers are off.
		units[0].renderer.enabled = (state == ProgressBarStates.Inactive);
		units[1].renderer.enabled = (state == ProgressBarStates.Active);
	}
}
