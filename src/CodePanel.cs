using UnityEngine;

public class CodePanel : MonoBehaviour {
	public CodeManager cm;
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Forwards the button message; cm must be assigned.
	/// </summary>
	void OnRedeemCode () {
		cm.OnRedeemCode();
	}
}
