/*
 * Detaches the car's listed parts one by one as its relative life falls, turning each into a
 * physics body thrown upward and destroyed 5 s later. With n parts the k-th drop happens once life
 * falls below (n−k+1)/(n+1); for three parts that is 3/4, 2/4 and 1/4.
 */
using UnityEngine;

public class CarFallingParts : MonoBehaviour 
{
	public GameObject[] parts;
	
	private int nextPartToDrop;
	
	private Destructible life;
	
	void Start () 
	{
		nextPartToDrop = 0;
		life = GetComponent<Destructible>();		
	}
	
	void Update () 
	{
		while (nextPartToDrop < parts.Length && life.GetRelativeLife() * (parts.Length + 1) < parts.Length - nextPartToDrop)
		{
			// Picks among the parts still attached, then shifts the index past null slots of parts
			// already dropped.
			int index = Random.Range(0, parts.Length - nextPartToDrop);		
			
			for (int i=0; i<=index; i++)
			{
				if (parts[i] == null)
				{
					index++;
				}
			}
			
			
			GameObject part = parts[index];
			
			part.transform.parent = null;
			
			Vector3 position = part.transform.position;			
			position.z = 0;
			part.transform.position = position;
			
			part.collider.enabled = true;
			
			Rigidbody rigidbody  = part.AddComponent<Rigidbody>();
			
			Vector2 direction = 10 * Random.insideUnitCircle;			
			direction.y += 20;
			
			rigidbody.velocity = direction;
			rigidbody.angularVelocity = new Vector3(0, 0, Random.Range(-20f, 20f));
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
			
			Destroy(part, 5);
			
			nextPartToDrop++;
			
			parts[index] = null;
		}
	}
}
