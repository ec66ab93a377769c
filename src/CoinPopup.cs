using UnityEngine;

public class CoinPopup : MonoBehaviour {
	
	
	
	public float displayTime;
	public SpriteText nameText;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Setup(string text)
	{
		nameText.Text = text;
	}
	
	// Update is called once per frame
	void Update () {
		// Counts down the inspector-set time; at zero or below it destroys itself, freeing
		// CoinAwarder's slot.
		displayTime -= Time.deltaTime;
		if (displayTime <= 0) Destroy(this.gameObject);
	}
	
}
