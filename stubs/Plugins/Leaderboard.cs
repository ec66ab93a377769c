// Stand-in for the leaderboard service binding (LeaderboardManager and its request types): scores kept in memory, ranked by lowest race time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public enum LeaderboardTimeScope { AllTime, Week }

public class LeaderboardInitSettings
{
    public string gameName, gameID, gameKey, gameSecret;
}

public class LeaderboardScore
{
    public int rank;
    public string alias;
    public string formattedValue;
}

// Every request is answered at once: WaitForCompletion ends without waiting; errorMessage is null on success.
public class LeaderboardRequestAction
{
    public string errorMessage;

    public IEnumerator WaitForCompletion() { yield break; }
}

public class LeaderboardRequestResult<T> : LeaderboardRequestAction
{
    public T result;
}

public static class LeaderboardManager
{
    class Post { public string board, alias, formatted; public long value; public DateTime when; }

    static readonly List<Post> posts = new List<Post>();
    static bool loggedIn;

    const string LocalPlayerName = "Player";

    // Test settings and records.
    public static bool LoginRefusedForTest;
    public static LeaderboardInitSettings InitSettings;
    public static readonly HashSet<string> Friends = new HashSet<string>();

    public static bool IsLeaderboardAvailable() { return true; }

    public static void Init(LeaderboardInitSettings settings) { InitSettings = settings; }

    public static bool IsPlayerLoggedIn() { return loggedIn; }

    public static LeaderboardRequestAction AskPlayerLogin()
    {
        LeaderboardRequestAction a = new LeaderboardRequestAction();
        if (LoginRefusedForTest) a.errorMessage = "login refused";
        else loggedIn = true;
        return a;
    }

    // score: the race time in 1/100 s (lower is better); formattedValue: how it is shown.
    public static LeaderboardRequestAction PostScore(long score, string formattedValue, string boardId)
    {
        LeaderboardRequestAction a = new LeaderboardRequestAction();
        if (!loggedIn) a.errorMessage = "not logged in";
        else posts.Add(new Post { board = boardId, alias = LocalPlayerName, value = score, formatted = formattedValue, when = DateTime.UtcNow });
        return a;
    }

    // Each player's best on the board (within the last 7 days for Week), friends = the local player and
    // Friends; ranks 1.. by lowest value, then earliest post; entries fromRank..fromRank+count-1.
    public static LeaderboardRequestResult<List<LeaderboardScore>> RetrieveScores(bool friends, string boardId, LeaderboardTimeScope scope, int fromRank, int count)
    {
        LeaderboardRequestResult<List<LeaderboardScore>> r = new LeaderboardRequestResult<List<LeaderboardScore>>();
        if (!loggedIn) { r.errorMessage = "not logged in"; return r; }
        DateTime since = DateTime.UtcNow.AddDays(-7);
        var best = posts
            .Where(p => p.board == boardId && (scope == LeaderboardTimeScope.AllTime || p.when >= since))
            .Where(p => !friends || p.alias == LocalPlayerName || Friends.Contains(p.alias))
            .GroupBy(p => p.alias)
            .Select(g => g.OrderBy(p => p.value).ThenBy(p => p.when).First())
            .OrderBy(p => p.value).ThenBy(p => p.when)
            .ToList();
        r.result = new List<LeaderboardScore>();
        for (int i = Math.Max(fromRank, 1) - 1; i < best.Count && i < fromRank - 1 + count; i++)
            r.result.Add(new LeaderboardScore { rank = i + 1, alias = best[i].alias, formattedValue = best[i].formatted });
        return r;
    }

    public static string GetLocalPlayerName() { return LocalPlayerName; }

    public static void ShowLeaderboard(string boardId, LeaderboardTimeScope scope) { }

    // Test-only: another player's (or the local player's) score, posted daysAgo days ago.
    public static void AddScoreForTest(string boardId, string alias, long score, string formattedValue, double daysAgo = 0)
    {
        posts.Add(new Post { board = boardId, alias = alias, value = score, formatted = formattedValue, when = DateTime.UtcNow.AddDays(-daysAgo) });
    }

    internal static void Reset()
    {
        posts.Clear();
        loggedIn = false;
        LoginRefusedForTest = false;
        InitSettings = null;
        Friends.Clear();
    }
}
