/*
 * Prefab and size are serialized for the inspector. The pool array is NonSerialized, so it is
 * filled at runtime.
 */
using UnityEngine;

[System.Serializable] public class PoolDescription 
{
	public GameObject prefab;
	public int poolSize;
	[System.NonSerialized] public GameObject[] pool;
}
