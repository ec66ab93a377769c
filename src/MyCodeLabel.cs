/*
 * Shows the player's own redemption code on a label and checks every three seconds. It uses the
 * stored code if there is one. Otherwise it shows a waiting message and starts a fetch from the
 * server.
 */
using UnityEngine;
using System.Collections;

public class MyCodeLabel : MonoBehaviour
{
	private SpriteText label;

	private string myCode = string.Empty;
	
	void Start()
	{
		label = GetComponent<SpriteText>();
		InvokeRepeating("UpdateText", 0.0f, 3.0f);
	}
	
	void UpdateText()
	{
		if(myCode.Length == 0)
		{
			myCode = ValteRixPlayerPrefs.GetString("my_redemption_code", string.Empty);
		}
		
		if(myCode.Length == 0)
		{
			label.Text = "Requesting code...";
			if(!tryingToGetCode)
			{
				tryingToGetCode = true;
				StartCoroutine(TryToGetCode());
			}
		}else
		{
			label.Text = myCode;
		}
	}
	
	/// <summary>
	/// Stops overlapping fetches when a request takes longer than the three-second polling
	/// interval.
	/// </summary>
	bool tryingToGetCode = false;
	IEnumerator TryToGetCode()
	{
		yield return StartCoroutine(RedeemCodePopup.GetMyCode());
		myCode = RedeemCodePopup.outGetMyCode;
		tryingToGetCode = false;
	}
}
