/*
 * Game-wide settings kept in one static class: economy and consumable tuning constants, store,
 * share and service identifiers, UI and nitro colors, and mutable static flags that carry
 * scene-flow choices between scenes. The const members are fixed at compile time. The static
 * fields can change at run time and keep their values across scene loads until the process ends.
 */
using UnityEngine;

public static class GlobalVars {
    public const int bossCount = 3;
    public const int moneyPerKill = 100;
    public const int moneyPerFlip = 10;
    public const int moneyPerRecord = 200;
    public const int moneyPerItemCollected = 400;
    /// <summary>
    /// A float constant, unlike the integer money amounts above it.
    /// </summary>
    public const float shieldLifeFactor = 4;
    public const int missilesConsumableAmount = 5;
    public const float boostConsumableForce = 40f;
    public const float boostConsumableTime = 10f;
    public const float thisVersion = 1f;
    public const int initialMoney = 2000;
    public const string VALTERIX_URL = "http://www.racestudio.example";
    public const string VALTERIX_ROADWARRIOR_URL = "http://racestudio.example/game.php?id=7";
    public const string ICON_URL = "http://racestudio.example/images/games/road_warrior/Icon.png";
    
    public const int COINS_PER_FRIEND = 2700;
    public const int COINS_PER_APP_FLURRY_VIDEO = 1000;
    
    /// <summary>
    /// Starts false on every launch; nothing in this class sets it.
    /// </summary>
    public static bool isEarlyAdopter = false;
    
	/// <summary>
	/// Color32 components run from 0 to 255 and convert to Color's 0 to 1 range, so 148 becomes
	/// about 0.58 and 255 becomes 1.
	/// </summary>
	public static Color greenColor = new Color32(148, 177, 47, 255);
	public static Color redColor = new Color32(163, 163, 163, 255);
	public static Color yellowColor = new Color32(240, 181, 0, 255);

    /// <summary>
    /// none takes 0 and the three bosses take 1 to 3, which agrees with bossCount.
    /// </summary>
    public enum Boss
    {
        none    = 0,
	    Cobra   = 1,
	    Escalade = 2,
	    Wraith  = 3
    };

    public const string MarketURL = "market://details?id=com.valterix.roadwarrior";
    public const string MarketLINKFULL = "http://market.android.com/details?id=com.valterix.roadwarrior";
    public const string MarketLINKSHORT = "http://bit.ly/us8Me3";
    
    public const string ITUNES_URL = "bit.ly/tMNbmJ";
    public const string ITUNES_URL_FULL = "http://itunes.apple.com/us/app/id461481850";
    
    /// <summary>
    /// The fields from here on carry scene-flow requests between scenes, such as which scene to
    /// load or retry and whether to show the tutorial; each one starts false or empty.
    /// </summary>
    public static bool goToStageSelect = false;
    public static string retrySceneName = string.Empty;

	/// <summary>
	/// Starts equal to thisVersion but is static rather than const, so it can be changed at run
	/// time.
	/// </summary>
	public static float oldVersion = thisVersion;
	public static bool watchedTutorialInThisRun = false;

    public static string sceneToLoad = string.Empty;
    public static bool showTutorial = false;

    public static string suggestion = string.Empty;

	public const string moreGamesURL = "http://www.racestudio.example/pgam?id=roadwarrior";
	public const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	public const string FACEBOOK_APP_SECRET = "YOUR_FACEBOOK_APP_SECRET";
	public const string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	public const string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
	public const string WELROLIN_KEY = "test-key";
	public const string WELROLIN_SECRET = "test-secret";
	public const string TAPJOYAppID = "YOUR_TAPJOY_APP_ID";
	public const string TAPJOYkey = "YOUR_TAPJOY_KEY";

    /// <summary>
    /// This is a separate field from sceneToLoad above; C# names are case-sensitive, so the two
    /// hold independent values.
    /// </summary>
    public static string SceneToLoad = string.Empty;

	public const string FacebookPage = "http://www.facebook.com/pages/Valterix/234219779930151";
	public const string TwitterPage = "http://twitter.com/valterix";

    /// <summary>
    /// Each of the four nitro color arrays holds five entries, written as RGBA bytes with alpha
    /// last.
    /// </summary>
    public static Color[] specialNitroColorMain = new Color[5] {    new Color32(000, 159, 255, 96),
                                                                  new Color32(000, 105, 255, 162),
                                                                  new Color32(000, 200, 232, 255),
                                                                  new Color32(190, 172, 133, 83),
                                                                  new Color32(48, 0, 0, 0) };
    
    public static Color[] specialNitroColorSecond = new Color[5] {  new Color32(173, 255, 251, 96),
                                                                  new Color32(105, 223, 255, 162),
                                                                  new Color32(000, 181, 255, 255),
                                                                  new Color32(000, 114, 255, 120),
                                                                  new Color32(000, 000, 000, 000) };

    public static Color[] nitroColorMain = new Color[5] {   new Color32(63, 32, 16, 96),
                                                            new Color32(15, 15, 15, 163),
                                                            new Color32(51, 42, 38, 255),
                                                            new Color32(190, 172, 133, 83),
                                                            new Color32(48, 0, 0, 0) };

    public static Color[] nitroColorSecond = new Color[5] { new Color32(255, 241, 171, 96),
                                                            new Color32(255, 202, 152, 162),
                                                            new Color32(196, 060, 000, 255),
                                                            new Color32(000, 000, 000, 120),
                                                            new Color32(000, 000, 000, 000) };

	public const int MoneyCarBigMultiplyFactor = 1500;
	public const int MoneyCarMediumMultiplyFactor = 500;
	public const int MoneyCarSmallMultiplyFactor = 1000;
}
