// Stand-in helper shared by the device plug-in stand-ins: runs their answers on a later frame, and resets them (from UnityEngine.Host.Reset).
using System;
using System.Collections.Generic;

internal static class PluginStandIns
{
    static List<Action> pending = new List<Action>();

    // Runs the action at the start of the next frame (UnityEngine.Host.FrameStarted), as a device plug-in answers.
    internal static void Later(Action action)
    {
        pending.Add(action);
        UnityEngine.Host.FrameStarted -= Tick;
        UnityEngine.Host.FrameStarted += Tick;
    }

    static void Tick()
    {
        List<Action> now = pending;
        pending = new List<Action>();
        foreach (Action a in now) a();
        if (pending.Count == 0) UnityEngine.Host.FrameStarted -= Tick;
    }

    // Drops pending answers and puts every plug-in stand-in back to its starting state.
    internal static void Reset()
    {
        pending.Clear();
        UnityEngine.Host.FrameStarted -= Tick;
        IABAndroid.Reset();
        FacebookAndroid.Reset();
        TwitterAndroid.Reset();
        AdMobAndroid.Reset();
        TapjoyConnectPlugin.Reset();
        FlurryPlugin.Reset();
        AlertDialog.Reset();
        Mail.Reset();
        WebBrowser.Opened.Clear();
        MoreGames.Opened.Clear();
        Notifications.Reset();
        LeaderboardManager.Reset();
    }
}
