/*
 * MonoBehaviour with a private Camera field; its Start and Update have empty bodies.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour 
{
	private Camera cam;
	
	void Start () 
	{	
	}
	
	void Update () 
	{
	}
}
