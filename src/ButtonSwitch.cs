using UnityEngine;

/// <summary>
/// Spawns the button prefab at start and wires its clicks to manager; only prefab is spawned here.
/// </summary>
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
		GameObject p = prefab;
		
		
		
		// When set, the copy spawns at this object's position; otherwise at the prefab's own
		// position.
		if (useThisPosition)
		{
			button = Instantiate(p, transform.position, Quaternion.identity) as GameObject;
		}
		else 
		{
			button = Instantiate(p) as GameObject;
		}
		button.GetComponent<UIButton>().scriptWithMethodToInvoke = manager;
		
		// Reparenting to this object's parent makes the button a sibling of this object, not a
		// child.
		button.transform.parent = transform.parent;
	}
	
}
