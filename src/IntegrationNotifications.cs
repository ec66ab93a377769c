/*
 * Wraps the native Notifications calls: push registration, and a single pending local notification
 * whose text names the next boss and how many races are still needed to face it. Scheduling first
 * clears earlier local notifications, so only the newest one stays queued.
 */
using UnityEngine;

public class IntegrationNotifications
{
    public static void InitPush ()
    {
        Notifications.InitPushNotifications("http://203.0.113.10/push/new_device.php", "roadpush");
    }

    public static void ScheduleSingleLocalNotification(int defeatedBossCount, int racesWon, RaceDefinition[] storyRaces)
    {
        string message;

	    // A count outside 0 to storyRaces.Length-1, such as one past the last boss, gets the
	    // generic message. A count above 2 that is still inside the array leaves bossName empty
	    // and the gender UNKNOWN, which produces him.
	    if (defeatedBossCount >= 0 && defeatedBossCount < storyRaces.Length)
        {
            string bossName = string.Empty;
            Gender bossGender = Gender.UNKNOWN;

            switch(defeatedBossCount)
            {
                case 0: bossName = "Butcher";    bossGender = Gender.MALE; break;
                case 1: bossName = "Wraith";     bossGender = Gender.FEMALE; break;
                case 2: bossName = "Vindicator"; bossGender = Gender.MALE; break;
            }

            // Example: with racesWonRequired 5 and racesWon 4, racesNeeded is 1, so for count 1
            // the text reads win the next 1 race to crush her. A value of 0 or less picks the
            // shorter text, which has no race count.
            int racesNeeded = storyRaces[defeatedBossCount].racesWonRequired - racesWon;

		    if (racesNeeded <= 0)
			    message = "Warrior, double cash in the next 24 hours! [BOSS] has taken over and savaged our road! Step up and crush [PRONOUN]. Your reputation is at stake!";
		    else
			    message = "Warrior, double cash in the next 24 hours! [BOSS] has taken over and savaged our road! Step up and win the next [X] race[S_OR_NOT] to crush [PRONOUN]. Your reputation is at stake!";

            message = message.Replace("[BOSS]", bossName);
            message = message.Replace("[X]", racesNeeded.ToString());
            message = message.Replace("[S_OR_NOT]", racesNeeded == 1 ? string.Empty : "s");
            message = message.Replace("[PRONOUN]", bossGender == Gender.FEMALE ? "her" : "him");
        }
        else
        {
            message = "Warrior, get 100% more cash within the next 24 hours!";
        }

        ScheduleSingleLocalNotification(message);
    }
    static void  ScheduleSingleLocalNotification (string message)
    {
        Notifications.UnregisterLocalNotifications();

        // The delay argument evaluates to 604800. BON50 is the prefix that NotificationsHandler
        // matches to start a 24-hour bonus when it reads this back as a local notification.
        Notifications.ScheduleLocalNotification("Race!", message, string.Empty, 1 * 60 * 60 * 24 * 7, "BON50");
    }
}
