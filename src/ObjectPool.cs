/*
 * Keeps inactive instances of each configured prefab, pre-made under a single static instance.
 * Start fills the pools, Create reuses the first inactive instance whose prefab matches by
 * reference, and Deactivate hands it back.
 */
using UnityEngine;




public class ObjectPool : MonoBehaviour 
{
	public PoolDescription[] pools;
	private static ObjectPool instance;
	// Use this for initialization
	void Start ()
	{
		// A second pool only logs a warning and stays unfilled, so the first pool alone serves
		// Create.
		if (instance != null)
		{
			Debug.LogWarning("More than one objectpool detected");
			return;
		}
		instance = this;
		foreach (PoolDescription desc in pools)
		{
			desc.pool = new GameObject[desc.poolSize];
			for (int i = 0; i < desc.poolSize; ++i)
			{
				desc.pool[i] = Instantiate(desc.prefab) as GameObject;
				desc.pool[i].transform.parent = transform;
				desc.pool[i].SetActiveRecursively(false);
			}
		}
	}
	
	public static GameObject Create(GameObject prefab, Vector3 position)
	{
		if (instance == null) {
			return null;
		}
		foreach (PoolDescription desc in instance.pools)
		{
			if (desc.prefab == prefab)
			{
				// Returns null when every instance is active, because the pool never grows.
				for (int i = 0; i < desc.pool.Length; ++i)
				{
					if (!desc.pool[i].active) 
					{
						desc.pool[i].transform.position = position;
						desc.pool[i].SetActiveRecursively(true);
						
						return desc.pool[i];
					}
				}
				Debug.LogWarning("Unused prefab not found");
				return null;
			}
		}
		
		Debug.LogWarning("Prefab not found");
		return null;
	}

	
	public static void Deactivate(GameObject go)
	{
		go.SetActiveRecursively(false);
	}
}
