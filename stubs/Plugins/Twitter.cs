// Stand-in for the Android Twitter plug-in (TwitterAndroid, TwitterAndroidManager): a local sign-in, tweets kept for tests.
using System;
using System.Collections;
using System.Collections.Generic;

public static class TwitterAndroidManager
{
    public static event Action twitterInitializedEvent;
    public static event Action<string> loginDidSucceedEvent;
    public static event Action<string> loginDidFailEvent;
    public static event Action<object> requestSucceededEvent;
    public static event Action<string> requestFailedEvent;

    internal static void Initialized() { if (twitterInitializedEvent != null) twitterInitializedEvent(); }
    internal static void LoginSucceeded(string u) { if (loginDidSucceedEvent != null) loginDidSucceedEvent(u); }
    internal static void LoginFailed(string e) { if (loginDidFailEvent != null) loginDidFailEvent(e); }
    internal static void RequestSucceeded(object o) { if (requestSucceededEvent != null) requestSucceededEvent(o); }
    internal static void RequestFailed(string e) { if (requestFailedEvent != null) requestFailedEvent(e); }
}

public static class TwitterAndroid
{
    static bool loggedIn;

    // Test settings and records.
    public static bool LoginFailsForTest;
    public static readonly List<string> Posts = new List<string>();
    public static int LoginDialogsShown;

    public static void init(string consumerKey, string consumerSecret)
    {
        PluginStandIns.Later(TwitterAndroidManager.Initialized);
    }

    public static bool isLoggedIn() { return loggedIn; }

    public static void showLoginDialog()
    {
        LoginDialogsShown++;
        PluginStandIns.Later(() =>
        {
            if (LoginFailsForTest) { TwitterAndroidManager.LoginFailed("login refused"); return; }
            loggedIn = true;
            TwitterAndroidManager.LoginSucceeded("player");
        });
    }

    // The game subscribes after calling, so the answer comes on a later frame.
    public static void postUpdate(string status)
    {
        PluginStandIns.Later(() =>
        {
            if (!loggedIn) { TwitterAndroidManager.RequestFailed("not logged in"); return; }
            Posts.Add(status);
            Hashtable answer = new Hashtable();
            answer["id"] = Posts.Count.ToString();
            answer["text"] = status;
            TwitterAndroidManager.RequestSucceeded(answer);
        });
    }

    internal static void Reset()
    {
        loggedIn = false;
        LoginDialogsShown = 0;
        LoginFailsForTest = false;
        Posts.Clear();
    }
}
