using UnityEngine;

public class GameOverShareReceptor : MonoBehaviour {
	
	public GameOverShareButtons bar;
	
	void OnShareEmail()
	{
		bar.gom.Invoke("OnShareEmail", 0);
	
	}
	
	void OnShareFacebook()
	{

		bar.gom.Invoke("OnShareFacebook", 0);
	}
	
	void OnShareTwitter()
	{
		bar.gom.Invoke("OnShareTwitter", 0);
	}
	
	
}
