using UnityEngine;

public class BossSetColor : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Sets the sprite's own colour again every frame so it is reapplied.
		gameObject.GetComponent<PackedSprite>().SetColor(gameObject.GetComponent<PackedSprite>().color);
	}
}
