/*
 * Each share handler plays the button clip at the origin at half volume, then passes the redeem
 * code to Facebook, Twitter or email.
 */
using UnityEngine;

public class RedeemCodeShareButtons : MonoBehaviour 
{
	public AudioClip uibtn;
	
	void doShareFacebook()
	{
		AudioSource.PlayClipAtPoint(uibtn, Vector3.zero, 0.5f);
		IntegrationFacebook.SendCode();
	}
	
	void doShareTwitter()
	{
		AudioSource.PlayClipAtPoint(uibtn, Vector3.zero, 0.5f);
		StartCoroutine(IntegrationTwitter.OnShareTwitterCoroutine(this));
	}
	
	void doShareEmail()
	{
		AudioSource.PlayClipAtPoint(uibtn, Vector3.zero, 0.5f);
		IntegrationEmail.SendCode();
	}
}
