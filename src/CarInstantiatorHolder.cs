/*
 * Keeps the first instance alive across scene loads and destroys later duplicates; holder points
 * to the CarInstantiator.
 */
using UnityEngine;

public class CarInstantiatorHolder : MonoBehaviour {
	
	private static CarInstantiatorHolder instance = null;
	
	public void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			LoadScreen.DontDestroy(gameObject);
		}
	}
	
	public CarInstantiator holder;
	
}
