/*
 * On Awake, creates a UI button from prefab, optionally at this object's position, points its
 * UIButton at manager, and gives it this object's parent.
 */
using UnityEngine;

public class ButtonSwitch : MonoBehaviour 
{
	
	public MonoBehaviour manager;
	public GameObject prefab;
	public GameObject iPadPrefab;
	
	
	[HideInInspector]
	public GameObject button;
	

	
	public bool useThisPosition = true;
	
	// Awake is called when the script object is set up
	void Awake()
	{
		
		if (useThisPosition)
		{
			button = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
		}
		else 
		{
			button = Instantiate(prefab) as GameObject;
		}
		button.GetComponent<UIButton>().scriptWithMethodToInvoke = manager;
		
		// Sharing this object's parent puts the button beside this object in the hierarchy rather
		// than under it.
		button.transform.parent = transform.parent;
	}
	
}
