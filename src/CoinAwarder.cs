/*
 * Shows coin popups one at a time: Award spawns a popup at once when none is live and otherwise
 * queues its text. Update then shows queued texts in arrival order once the previous popup has
 * destroyed itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinAwarder : MonoBehaviour {
	
	public GameObject coinPopup;
	
	GameObject currentPopup;
	List<string> queue = new List<string>();
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// On the iPhone player, queued texts are never shown.
		if (currentPopup == null && queue.Count > 0 && Application.platform != RuntimePlatform.IPhonePlayer) 
		{
			string text = queue[0];
			queue.RemoveAt(0);
			currentPopup = Instantiate(coinPopup) as GameObject;
			currentPopup.GetComponent<CoinPopup>().Setup(text);
		}
	}
	
	public void Award(int coins, string text)
	{
		if (currentPopup != null)
		{
			queue.Add(text);
			return;
		}
		currentPopup = Instantiate(coinPopup) as GameObject;
		currentPopup.GetComponent<CoinPopup>().Setup(text);
	}
}
