// Stand-in for the Flurry analytics plug-in (FlurryPlugin): logged events kept for tests, no video ads.
using System.Collections.Generic;

/// <summary>
/// Keeps logged events in Events rather than sending them to Flurry, and ignores timed, which
/// Flurry uses to time an event.
/// </summary>
public static class FlurryPlugin
{
    public class LoggedEvent
    {
        public string name;
        public Dictionary<string, string> parameters; // a copy; null when logged without
    }

    public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

    public static void LogEvent(string eventName) { LogEvent(eventName, false); }

    public static void LogEvent(string eventName, bool timed)
    {
        Events.Add(new LoggedEvent { name = eventName });
    }

    public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        LogEventWithParameters(eventName, parameters, false);
    }

    public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool timed)
    {
        Events.Add(new LoggedEvent { name = eventName, parameters = new Dictionary<string, string>(parameters) });
    }

    public static bool IsVideoAdAvailable() { return false; }

    internal static void Reset() { Events.Clear(); }
}
