/*
 * Picks the leaderboard ID for the current race and builds the init settings for the leaderboard
 * service.
 */
using UnityEngine;

public class LeaderboardSettings : ScriptableObject {


    public static string[] leaderboardIDs = { "1019547", "1019557", "1019567", "1019577", "1019587", "1019597", "1019607", "1019617", "1019627", "1023907"};

    public static string GetLeaderboardID(int index)
    {
        // A race's special rule overrides the index: NoWeapon races and AllNitro races each use a
        // single fixed board, whatever index is passed.
        if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.NoWeapon)
        {
            return "1059627";
        }
        else if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.AllNitro)
        {
            return "1059637";
        }
        else
        {
            // Otherwise the index selects one of the ten IDs, so it must be 0 to 9 or an
            // IndexOutOfRangeException is thrown.
            return leaderboardIDs[index];
        }
    }

    public static LeaderboardInitSettings CreateInitSettings()
    {
        LeaderboardInitSettings settings = new LeaderboardInitSettings();
        
        settings.gameName = "Road Warrior";
        settings.gameID = "YOUR_GAME_ID";
        settings.gameKey = "YOUR_GAME_KEY";
        settings.gameSecret = "YOUR_GAME_SECRET";

        return settings;
    }
}
