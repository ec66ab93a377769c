// Stand-in for the device's native bridges (AlertDialog, Mail, WebBrowser, MoreGames, Notifications): nothing leaves the process; tests read and answer them.
using System.Collections.Generic;
using UnityEngine;

public static class AlertDialog
{
    public class Dialog
    {
        public string title, text, callbackObjectName;
        public string[] buttons;
    }

    // Dialogs still on screen, oldest first.
    public static readonly List<Dialog> Open = new List<Dialog>();
    static string chosen;

    public static Dialog Current { get { return Open.Count > 0 ? Open[0] : null; } }

    public static void OpenAlert1(string title, string text, string button1, string callbackObjectName)
    {
        Show(title, text, callbackObjectName, button1);
    }

    public static void OpenAlert2(string title, string text, string button1, string button2, string callbackObjectName)
    {
        Show(title, text, callbackObjectName, button1, button2);
    }

    public static void OpenAlert3(string title, string text, string button1, string button2, string button3, string callbackObjectName)
    {
        Show(title, text, callbackObjectName, button1, button2, button3);
    }

    static void Show(string title, string text, string callback, params string[] buttons)
    {
        Open.Add(new Dialog { title = title, text = text, callbackObjectName = callback, buttons = buttons });
        if (chosen != null) PluginStandIns.Later(AnswerOpen);
    }

    // Test-only: the user presses `label` on every open dialog that has it, and on later ones, until
    // ChooseForTest(null). Answered on a later frame by SendMessage("AlertBtnClicked", label) to the
    // callback object (nothing is sent when its name is empty).
    public static void ChooseForTest(string label)
    {
        chosen = label;
        if (label != null && Open.Count > 0) PluginStandIns.Later(AnswerOpen);
    }

    static void AnswerOpen()
    {
        if (chosen == null) return;
        string label = chosen;
        foreach (Dialog d in Open.ToArray())
        {
            if (System.Array.IndexOf(d.buttons, label) < 0) continue;
            Open.Remove(d);
            if (string.IsNullOrEmpty(d.callbackObjectName)) continue;
            GameObject go = GameObject.Find(d.callbackObjectName);
            if (go != null) go.transform.SendMessage("AlertBtnClicked", label, SendMessageOptions.DontRequireReceiver);
        }
    }

    internal static void Reset()
    {
        Open.Clear();
        chosen = null;
    }
}

public static class Mail
{
    public class Draft { public string html; }

    // Test settings and records: 0 = no mail account on the device.
    public static int AccountsForTest = 1;
    public static readonly List<Draft> Drafts = new List<Draft>();

    public static int CanSendMail() { return AccountsForTest; }

    public static void OpenMailHTML(string subject, string html, string to)
    {
        Drafts.Add(new Draft { html = html });
    }

    internal static void Reset()
    {
        AccountsForTest = 1;
        Drafts.Clear();
    }
}

public static class WebBrowser
{
    public static readonly List<string> Opened = new List<string>();

    public static void OpenBrowser(string url) { Opened.Add(url); }
}

public static class MoreGames
{
    public static readonly List<string> Opened = new List<string>();

    public static void Open(string url) { Opened.Add(url); }
}

public enum NotificationType { LocalBackground, LocalWhileOpened }

public class Notification
{
    public NotificationType type;
    public string prefix;
}

public static class Notifications
{
    public class Scheduled
    {
        public string text, prefix;
        public float dueAt; // on the Notifications clock (Now)
    }

    // Test-readable state: the push registration's tag (never contacted) and the scheduled local notifications.
    public static string PushTag;
    public static readonly List<Scheduled> ScheduledList = new List<Scheduled>();
    static readonly List<Notification> delivered = new List<Notification>();
    static float clockOffset;

    // Seconds: Time.realtimeSinceStartup plus what tests added with AdvanceClockForTest.
    static float Now { get { return Time.realtimeSinceStartup + clockOffset; } }

    public static void InitPushNotifications(string url, string tag) { PushTag = tag; }

    public static void UnregisterLocalNotifications() { ScheduledList.Clear(); }

    public static void ScheduleLocalNotification(string title, string text, string extra, int delaySeconds, string prefix)
    {
        ScheduledList.Add(new Scheduled { text = text, prefix = prefix, dueAt = Now + delaySeconds });
    }

    // Each notification once, oldest first: those delivered by a test, then scheduled ones that are due
    // (received while the game is open); null when none.
    public static Notification GetNextNotification()
    {
        if (delivered.Count > 0)
        {
            Notification n = delivered[0];
            delivered.RemoveAt(0);
            return n;
        }
        Scheduled due = null;
        foreach (Scheduled s in ScheduledList)
            if (s.dueAt <= Now && (due == null || s.dueAt < due.dueAt)) due = s;
        if (due == null) return null;
        ScheduledList.Remove(due);
        return new Notification { type = NotificationType.LocalWhileOpened, prefix = due.prefix };
    }

    // Test-only: moves the notification clock forward.
    public static void AdvanceClockForTest(float seconds) { clockOffset += seconds; }

    // Test-only: the game was opened from (LocalBackground) or received a notification with this prefix.
    public static void DeliverForTest(string prefix, NotificationType type = NotificationType.LocalBackground)
    {
        delivered.Add(new Notification { type = type, prefix = prefix });
    }

    internal static void Reset()
    {
        PushTag = null;
        ScheduledList.Clear();
        delivered.Clear();
        clockOffset = 0;
    }
}
