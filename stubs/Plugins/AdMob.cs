// Stand-in for the Android AdMob plug-in (AdMobAndroid, AdMobAndroidManager, AdMobAndroidAd): banner state kept, an ad is always received.
using System;

public enum AdMobAndroidAd { Banner }

public static class AdMobAndroidManager
{
    public static event Action receivedAdEvent;
    public static event Action<string> failedToReceiveAdEvent;

    internal static void Received() { if (receivedAdEvent != null) receivedAdEvent(); }
}

public static class AdMobAndroid
{
    // Test-readable banner state.
    public static bool BannerShown;
    public static AdMobAndroidAd BannerType;
    public static int BannerX;

    public static void init(string publisherId) { }

    public static void createBanner(AdMobAndroidAd type, int x, int y)
    {
        BannerShown = true;
        BannerType = type;
        BannerX = x;
        PluginStandIns.Later(() => { if (BannerShown) AdMobAndroidManager.Received(); });
    }

    public static void destroyBanner() { BannerShown = false; }

    internal static void Reset()
    {
        BannerShown = false;
        BannerX = 0;
    }
}
