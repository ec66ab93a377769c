/*
 * Scrolls the main texture sideways with time, wrapping the offset into 0–1.
 */
using UnityEngine;

public class BackgroundScroll : MonoBehaviour {
	
	public float scrollSpeed = 1f;
	
	private void Update(){
		float offset = Time.time * scrollSpeed;
		renderer.material.mainTextureOffset = new Vector2( Mathf.Repeat(offset, 1), 0);
	}
}
