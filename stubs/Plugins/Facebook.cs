// Stand-in for the Android Facebook plug-in (FacebookAndroid, FacebookAndroidManager): a local sign-in, posts kept, likes answered from a test-set list.
using System;
using System.Collections;
using System.Collections.Generic;

public static class FacebookAndroidManager
{
    public static event Action authDidSucceedEvent;
    public static event Action<string> authDidFailEvent;
    public static event Action<string> dialogDidSucceedEvent;
    public static event Action dialogWasCancelledEvent;
    public static event Action<string> dialogDidFailEvent;
    public static event Action<object> graphRequestDidSucceedEvent;
    public static event Action<string> graphRequestDidFailEvent;

    internal static void AuthSucceeded() { if (authDidSucceedEvent != null) authDidSucceedEvent(); }
    internal static void AuthFailed(string e) { if (authDidFailEvent != null) authDidFailEvent(e); }
    internal static void DialogSucceeded(string q) { if (dialogDidSucceedEvent != null) dialogDidSucceedEvent(q); }
    internal static void DialogFailed(string e) { if (dialogDidFailEvent != null) dialogDidFailEvent(e); }
    internal static void GraphSucceeded(object o) { if (graphRequestDidSucceedEvent != null) graphRequestDidSucceedEvent(o); }
    internal static void GraphFailed(string e) { if (graphRequestDidFailEvent != null) graphRequestDidFailEvent(e); }
}

public static class FacebookAndroid
{
    public class Post { public string link, caption; }

    static bool session;

    // Test settings and records.
    public static bool LoginFailsForTest;
    public static readonly List<Post> Posts = new List<Post>();
    public static readonly List<string> LikedPageIds = new List<string>();

    public static bool init(string appId) { return true; }

    public static bool isSessionValid() { return session; }

    public static void showLoginDialog()
    {
        // No dialog is shown and no network is used: the answer comes on a later frame and fails
        // only when LoginFailsForTest is set.
        PluginStandIns.Later(() =>
        {
            if (LoginFailsForTest) { FacebookAndroidManager.AuthFailed("login refused"); return; }
            session = true;
            FacebookAndroidManager.AuthSucceeded();
        });
    }

    public static void logout() { session = false; }

    /// <summary>
    /// The name and picture are ignored; only the link and caption are kept.
    /// </summary>
    public static void showPostMessageDialogWithOptions(string link, string name, string picture, string caption)
    {
        PluginStandIns.Later(() =>
        {
            if (!session) { FacebookAndroidManager.DialogFailed("no session"); return; }
            Posts.Add(new Post { link = link, caption = caption });
            FacebookAndroidManager.DialogSucceeded("post_id=" + Posts.Count);
        });
    }

    // Answers "me/likes" as {"data": [{"id": pageId, "name": ...}, ...]} (Hashtable / ArrayList).
    public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
    {
        // The httpMethod and parameters are ignored, and any path other than me/likes fails,
        // although the Graph API serves many paths.
        PluginStandIns.Later(() =>
        {
            if (!session) { FacebookAndroidManager.GraphFailed("no session"); return; }
            if (graphPath != "me/likes") { FacebookAndroidManager.GraphFailed("unknown path " + graphPath); return; }
            ArrayList data = new ArrayList();
            foreach (string id in LikedPageIds)
            {
                Hashtable page = new Hashtable();
                page["id"] = id;
                page["name"] = "Page " + id;
                data.Add(page);
            }
            Hashtable answer = new Hashtable();
            answer["data"] = data;
            FacebookAndroidManager.GraphSucceeded(answer);
        });
    }

    internal static void Reset()
    {
        session = false;
        LoginFailsForTest = false;
        Posts.Clear();
        LikedPageIds.Clear();
    }
}
