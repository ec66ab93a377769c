/*
 * Tracks time-limited cash bonuses. Opening the app from a local notification stores an expiry
 * time keyed by the notification's prefix, and each bonus property returns a fixed amount while
 * that time is still in the future, or 0 otherwise. bonusTime, bonus50Time, inappTime and
 * paid2Time are saved as text in player prefs and survive restarts, while paidTime lives only in
 * its static field. Start initializes analytics and push, then starts a loop that reads queued
 * notifications every three seconds.
 */
using UnityEngine;
using System.Collections;

public class NotificationsHandler : MonoBehaviour {

    static System.DateTime paidTime;

    static System.DateTime LoadDateTime(string key)
    {
        string value = ValteRixPlayerPrefs.GetString(key);

	    // A missing or empty value returns DateTime.MinValue, which is never later than Now, so
	    // the matching bonus reads 0.
	    if(value != null && value != string.Empty)
	    {
		    // This undoes the COLON substitution made by SaveDateTime. Both methods use the
		    // current culture's default date format, so they must be changed together.
		    return System.DateTime.Parse(value.Replace("COLON", ":"));
	    }
        else
        {
		    return System.DateTime.MinValue;
	    }
    }

    static void SaveDateTime(string key, System.DateTime date)
    {
	    string value = date.ToString();
	    value = value.Replace(":", "COLON");
	    ValteRixPlayerPrefs.SetString(key, value);
	    ValteRixPlayerPrefs.Save();
    }

    /// <summary>
    /// Each of these properties reads or writes its key on every access, so a value set in one
    /// session is seen in the next.
    /// </summary>
    private static System.DateTime bonusTime
    {
        get { return LoadDateTime("bonus_for_a_while"); }
        set { SaveDateTime("bonus_for_a_while", value); }
    }

    private static System.DateTime bonus50Time
    {
        get { return LoadDateTime("bonus_for_a_while_50"); }
        set { SaveDateTime("bonus_for_a_while_50", value); }
    }

    private static System.DateTime inappTime
    {
        get { return LoadDateTime("inapp_temporary_boost"); }
        set { SaveDateTime("inapp_temporary_boost", value); }
    }

    private static System.DateTime paid2Time
    {
        get { return LoadDateTime("double_for_a_dollar"); }
        set { SaveDateTime("double_for_a_dollar", value); }
    }

    public static int bonus
    {
        get { return bonusTime > System.DateTime.Now ? 20 : 0; }
    }

	static int bonus50
	{
		get { return bonus50Time > System.DateTime.Now ? 100 : 0; }
	}
	
    public static int inapp
    {
        get { return inappTime > System.DateTime.Now ? 30 : 0; }
    }

    public static int paid
    {
        get { return paidTime > System.DateTime.Now ? 1 : 0; }
    }

    public static int paid2
    {
        get { return paid2Time > System.DateTime.Now ? 100 : 0; }
    }

    /// <summary>
    /// inapp and paid are not part of this sum. For example, with bonus and bonus50 active and
    /// paid2 expired, the total is 20 + 0 + 100 = 120.
    /// </summary>
    public static int totalTemporaryBonus
    {
        get { return bonus + paid2 + bonus50; }
    }

    void Awake()
    {
        LoadScreen.DontDestroy(gameObject);
    }

	void Start () {
        IntegrationFlurry.Init();
        IntegrationNotifications.InitPush();
        StartCoroutine(KeepChecking());
	}

    IEnumerator KeepChecking()
    {
        while(true)
        {
            // Each pass drains every queued notification; non-local types are taken off the queue
            // and ignored.
            Notification n = Notifications.GetNextNotification();
            
            while(n != null)
            {
                if(n.type == NotificationType.LocalBackground || n.type == NotificationType.LocalWhileOpened)
                {
                    System.Collections.Generic.Dictionary<string, string> par = new System.Collections.Generic.Dictionary<string,string>();
                    par["notification"] = n.prefix; FlurryPlugin.LogEventWithParameters ("StartedViaNotification", par);

                    switch(n.prefix)
                    {
                        // Each known prefix sets an expiry counted from now: two hours for BONUS
                        // and PAIDB, twenty-four hours for INAPP and BON50. A repeated prefix
                        // restarts its window rather than extending it.
                        case "BONUS" : bonusTime = System.DateTime.Now + new System.TimeSpan(2, 0, 0); break;
                        case "INAPP" : inappTime = System.DateTime.Now + new System.TimeSpan(24, 0, 0); break;
                        case "PAIDB" : paidTime = System.DateTime.Now + new System.TimeSpan(2, 0, 0); break;
						case "BON50" : bonus50Time = System.DateTime.Now + new System.TimeSpan(24, 0, 0); break;
					    default: print("Unknown notification payload."); break;
                    }
                }
                n = Notifications.GetNextNotification();
            }

            yield return new WaitForSeconds(3);
        }
    }

    public static void NotifyAskedForPayment()
    {
        // Setting the time 24 hours in the past makes paid read 0 at once.
        paidTime = System.DateTime.Now - new System.TimeSpan(24, 0, 0);
    }

    public static void NotifyPaid()
    {
        // paid2 reads 100 for the next 24 hours.
        paid2Time = System.DateTime.Now + new System.TimeSpan(24, 0, 0);
    }
}
