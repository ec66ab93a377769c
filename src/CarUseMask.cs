/*
 * Turns each option on or off from one bit of mask: bit i controls options[i], so a mask of 5
 * shows options 0 and 2. Update reapplies the mask only when it changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarUseMask : MonoBehaviour {
	//usado para otimizar alterações no mask no editor
	private int appliedMask;
	
	public int mask = 0;
	public Transform[] options;
	
	private void Start () {
		SetMask(mask);
	}
	
	private void Update() {
		if (appliedMask != mask) {
			SetMask(mask);
		}
	}
	
	public void SetMask(int maskValue) {
		mask = maskValue;
		appliedMask = maskValue;
		for (int i = 0; i < options.Length; i++) {
			if (options[i] != null) {
				options[i].gameObject.SetActiveRecursively((appliedMask & (1 << i)) != 0);
			}
		}
	}
}
