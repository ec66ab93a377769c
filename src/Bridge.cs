/*
 * Sizes the bridge's box collider to span its LeftBridge and RightBridge children. On death it
 * breaks every child part, then turns off the collider and any child CameraRail.
 */
using UnityEngine;

public class Bridge : MonoBehaviour {
	private Transform[] middleBridges;
	private CameraRail rail;
	public GameObject explosao;
	
	private void Start(){
		rail = GetComponentInChildren<CameraRail>();
		
		// bounding volume
		var leftPos = transform.FindChild("LeftBridge").localPosition;
		var rightPos = transform.FindChild("RightBridge").localPosition;
		// The centre is the midpoint of the two ends and the size is their difference: left (-4,0)
		// and right (4,2) give centre (0,1) and size (8,2).
		float newCenterX = (leftPos.x + rightPos.x) / 2;
		float newCenterY = (leftPos.y + rightPos.y) / 2;
		float newSizeX = rightPos.x - leftPos.x;
		float newSizeY = rightPos.y - leftPos.y;
		BoxCollider boxCollider = (BoxCollider)collider;
		boxCollider.center = new Vector3(newCenterX, newCenterY, 0);
		boxCollider.size = new Vector3(newSizeX, newSizeY, 1);
	}
	
	private void OnDeath(){
		foreach(Transform tr in transform){
			tr.gameObject.GetComponent<BridgePart>().Break(explosao);
		}
		// disable area of road
		collider.enabled = false;
		// disable camera rail
		if(rail)
			rail.enabled = false;
	}
}
