/*
 * Shows and removes an AdMob banner on Android, and initialises the plugin once on first use.
 * CreateBanner subscribes the two logging handlers before it requests a banner, and DestroyBanner
 * removes them together with the banner.
 */
using UnityEngine;

public class IntegrationAds : MonoBehaviour {
	
	public const string AD_MOB_ID_IPHONE = "YOUR_ADMOB_IPHONE_ID";
	public const string AD_MOB_ID_ANDROID = "YOUR_ADMOB_ANDROID_ID";
	
	void Start () {
	}
	
	private static bool initd = false;
	
	private static void Init()
	{
		if (initd == false)
		{
			AdMobAndroid.init(AD_MOB_ID_ANDROID);
			initd = true;
		}
	}
	
	public static void CreateBanner()
	{
		Init();
		AdMobAndroidManager.receivedAdEvent += HasBannerToShow;
		AdMobAndroidManager.failedToReceiveAdEvent += NoBannerToShow;
		// The horizontal offset is (width - height) / 2; for example, a 1280x720 screen gives 280.
		AdMobAndroid.createBanner(AdMobAndroidAd.Banner,(Screen.width-Screen.height)/2,0);
	}
	
	public static void DestroyBanner()
	{
		AdMobAndroidManager.receivedAdEvent -= HasBannerToShow;
		AdMobAndroidManager.failedToReceiveAdEvent -= NoBannerToShow;
		AdMobAndroid.destroyBanner();
	}


	public static void HasBannerToShow()
	{
		MonoBehaviour.print("HasBannerToShow");
	}
	
	public static void NoBannerToShow(string error)
	{
		MonoBehaviour.print("NoBannerToShow: " + error);
	}
	
	public static void OnAdClick() {
	}
}
