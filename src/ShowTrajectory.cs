/*
 * While enabled, leaves one point copy per frame at the rigidbody's world centre of mass, or at
 * the transform position when there is no rigidbody. The copies sit under a "trajectory" object
 * that is destroyed on disable.
 */
using UnityEngine;

public class ShowTrajectory : MonoBehaviour {
	
	public Transform point;
	bool lastPlotTrajectory = false;
	
	Transform points;
	
	void OnEnable()
	{
		points = new GameObject("trajectory").transform;
	}
	
	void OnDisable()
	{
		if (points != null) {
			Destroy(points.gameObject);
			points = null;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		Transform part;
		if (rigidbody == null) {
			part = Instantiate(point, transform.position, Quaternion.identity) as Transform;
		}
		else {
			part = Instantiate(point, rigidbody.worldCenterOfMass, Quaternion.identity) as Transform;
		}
		part.parent = points;
	}
}
