/*
 * Keeps only the option at index active, or none when canUseNone allows it. Update reapplies index
 * only after it changes. SetIndex and GetOption clamp a request the same way: a negative value
 * becomes -1 (none), -1 becomes 0 unless canUseNone is set, and a value past the end becomes the
 * last option.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarUseOne : MonoBehaviour {
	//usado para otimizar alterações no mask no editor
	private int appliedIndex;
	
	public bool canUseNone;
	public int index = 0;
	public Transform[] options;
	
	public bool disableOnlyTopElement;
	
	void Start () {
		SetIndex(index);
	}
	
	private void Update() {
		if (appliedIndex != index) {
			SetIndex(index);
		}
	}
	
	/// <summary>
	/// With 3 options and canUseNone false, -5 returns options[0] and 7 returns options[2].
	/// </summary>
	public Transform GetOption(int optionIndex) {
		if (optionIndex < 0) {
			optionIndex = -1;
		}
		if (optionIndex == -1 && !canUseNone) {
			optionIndex = 0;
		}
		if (optionIndex >= options.Length) {
			optionIndex = options.Length - 1;
		}
		
		if (optionIndex == -1) {
			return null;
		}
		return options[optionIndex];
	}
	
	public Transform GetRandomOption() {
		return options[Random.Range(0, options.Length)];
	}
	
	/// <summary>
	/// An appliedIndex of -1, meaning none is selected, returns null.
	/// </summary>
	public Transform GetSelected() {
		if (appliedIndex >= 0 && appliedIndex < options.Length) {
			return options[appliedIndex];
		}
		return null;
	}
	
	public void SetIndex(int newIndex) {
		index = newIndex;
		if (index < 0) {
			index = -1;
		}
		if (index == -1 && !canUseNone) {
			index = 0;
		}
		if (index >= options.Length) {
			index = options.Length - 1;
		}
		appliedIndex = index;
		
		// Setting active on the top object leaves its children's own flags as they are;
		// SetActiveRecursively sets every descendant.
		if (disableOnlyTopElement) {
			for (int i = 0; i < options.Length; i++) {
				if (options[i] != null) {
					options[i].gameObject.active = (i == index);
				}
			}
		}
		else {
			for (int i = 0; i < options.Length; i++) {
				if (options[i] != null) {
					options[i].gameObject.SetActiveRecursively(i == index);
				}
			}
		}
	}
}
