/*
 * Shows a value as a row of ten progress units. Indexes below active are lit, those up to total
 * are dim, and the rest up to 10 are hidden.
 */
using UnityEngine;

public class Progress : MonoBehaviour {
	
	public GameObject progressBarUnit;
	
	public ProgressBarUnit[] units;
	
	/// <summary>
	/// Example: active 3 and total 5 give 0–2 active, 3–4 inactive and 5–9 invisible; units needs
	/// at least 10 entries and total at most 10.
	/// </summary>
	public void SetValue(int active, int total)
	{
		for(int i = 0; i < active; i++)
		{
			units[i].SetState(ProgressBarStates.Active);
		}
		for(int i = active; i < total; i++)
		{
			units[i].SetState(ProgressBarStates.Inactive);
		}
		for(int i = total; i < 10; i++)
		{
			units[i].SetState(ProgressBarStates.Invisible);	
		}
	}
}
