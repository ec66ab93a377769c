/*
 * On trigger entry by a Car-layer collider, sends OnCollect once per rigidbody. It is keyed by
 * attachedRigidbody, so a car with several colliders counts once.
 */
using UnityEngine;
using System.Collections;

public class CollectOnceEach : MonoBehaviour
{
	Hashtable playersSeen;
	void Start()
	{
		playersSeen = new Hashtable (20);
	}
	
	void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.layer==Layers.Car && playersSeen.ContainsKey(collider.attachedRigidbody)==false)
		{
			playersSeen.Add(collider.attachedRigidbody, null);
			SendMessage("OnCollect", collider.attachedRigidbody.transform);
		}
	}
}
