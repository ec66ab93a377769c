/*
 * Forwards each share click by name to the gom behaviour on bar, using Invoke with zero delay.
 */
using UnityEngine;

public class GameOverShareReceptor : MonoBehaviour {
	
	public GameOverShareButtons bar;
	
	void OnShareEmail()
	{
		bar.gom.Invoke("doShareEmail", 0);
	
	}
	
	void OnShareFacebook()
	{

		bar.gom.Invoke("doShareFacebook", 0);
	}
	
	void OnShareTwitter()
	{
		bar.gom.Invoke("doShareTwitter", 0);
	}
	
	
}
