/*
 * Exposes an iPadMaterial field for the inspector; Start has an empty body.
 */
using UnityEngine;

public class ChangeMaterialOnIPad : MonoBehaviour {
	
	public Material iPadMaterial;
	
	void Start () 
	{
	
	}
}
