/*
 * Spawns an explosion and swaps a bridge piece's intact renderers for broken ones.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BridgePart : MonoBehaviour {
	
	public Transform[] options;
	
	/// <summary>
	/// Needs four options: slots 0–1 are shown, slots 2–3 are hidden, and null slots are skipped.
	/// </summary>
	public void Break(GameObject explosao){
		// explode
		Instantiate(explosao, transform.position, transform.rotation);
		
		// broken parts become active
		if(options[0]!=null)
			options[0].renderer.enabled = true;
		if(options[1]!=null)
			options[1].renderer.enabled = true;
		// intact parts desapear
		if(options[2]!=null)
			options[2].renderer.enabled = false;
		if(options[3]!=null)
			options[3].renderer.enabled = false;
	}
}
