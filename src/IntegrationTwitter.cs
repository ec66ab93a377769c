/*
 * Runs the in-game tweet flow using static state shared across calls. A coroutine asks the user
 * through a Question dialog, then SendTwitter steps through one-time client init, login if needed,
 * and the post, with each stage chained by native event callbacks. tweetStep ties the stages
 * together: 0 is idle, 1 in progress, 2 posted, and -1 failed with tweetError set. The coroutine
 * polls tweetStep until a callback moves it off 1, shows the outcome and resets it to 0.
 * currentMode picks the text to post: 0 for the referral-code message, 1 for the score message
 * stored in postText.
 */
using UnityEngine;
using System.Collections;

public class IntegrationTwitter : MonoBehaviour {
    /// <summary>
    /// Set once the init call has been made, so later SendTwitter calls go straight to login or
    /// posting.
    /// </summary>
    static bool initd = false;
    /// <summary>
    /// True while the login callbacks are subscribed, so a second SendTwitter does not open another
    /// login dialog.
    /// </summary>
    static bool loggingIn = false;
    /// <summary>
    /// Static and only ever cleared, so a failed login is retried once per process lifetime; later
    /// failures go straight to tweetStep -1.
    /// </summary>
    static bool retryLogin = true;

    public static bool posted = false;
    static int tweetStep = 0;
    static string tweetError;

    static string levelName;
    static string time;
    static string postText;

    static int currentMode = 0;

    /// <summary>
    /// mb hosts the nested dialog coroutine, because this static method cannot start coroutines by
    /// itself.
    /// </summary>
    public static IEnumerator OnShareTwitterCoroutine(MonoBehaviour mb)
    {
        posted = false;
        // While a flow is past step 0, new requests return at once, so only one tweet is in
        // progress at a time; posted is still reset to false.
        if(tweetStep > 0)
            yield break;

        tweetStep = 1;

        GameObject go = new GameObject("TwitterAnswerTarget");

        Question question = go.AddComponent<Question>();
        question.Set2Options("Twitter", "Warrior, share your code with other racers and earn " + GlobalVars.COINS_PER_FRIEND + " cash a piece when redeeming a code!", "Yeah!", "No, thanks");

        yield return mb.StartCoroutine(question.Ask());
        yield return new WaitForSeconds(2.0f);

        int answer = question.answer;

        Object.Destroy (go);

        // Answer 0 is the first option, Yeah!. On desktop, Question.Ask picks the last option, so
        // there the flow ends without tweeting.
        if(answer == 0)
        {
            currentMode = 0;
            SendTwitter();
        }
        else
        {
            tweetStep = 0;
            yield break;
        }

        // Waits frame by frame until a success or failure callback sets tweetStep to 2 or -1.
        while(tweetStep == 1)
        {
            yield return null;
        }

        go = new GameObject("TwitterAnswerTarget");

        question = go.AddComponent<Question>();
        if(tweetStep != -1)
            question.Set1Option("Twitter", "Tweeted successfully!", "OK");
        else
            question.Set1Option("Twitter", "Tweet failed.\nError: " + tweetError, "OK");

        yield return mb.StartCoroutine(question.Ask());

        Object.Destroy (go);

        tweetStep = 0;
    }

    public static IEnumerator OnShareScoreTwitterCoroutine(MonoBehaviour mb, string levelName, string time)
    {
        posted = false;
        if(tweetStep > 0)
            yield break;

        tweetStep = 1;

        // Stored in the static postText because the post step runs later from a callback and reads
        // the text from there.
        postText = "Addicted to #RoadWarrior a free Android racing game! Track time record " + time + ", beat that! Get it at http://bit.ly/us8Me3 from @Valterix";

        GameObject go = new GameObject("TwitterAnswerTarget");

        Question question = go.AddComponent<Question>();
        question.Set2Options("Twitter", "What's up warrior? Want to brag about your records on twitter? Click on 'Yeah' to tweet the message below:\n" + postText, "Yeah!", "No, thanks");

        yield return mb.StartCoroutine(question.Ask());
        yield return new WaitForSeconds(2.0f);

        int answer = question.answer;

        Object.Destroy (go);

        IntegrationTwitter.levelName = levelName;
        IntegrationTwitter.time = time;
        
        if(answer == 0)
        {
            currentMode = 1;
            SendTwitter();
        }
        else
        {
            tweetStep = 0;
            yield break;
        }
        
        while(tweetStep == 1)
        {
            yield return null;
        }
        
        go = new GameObject("TwitterAnswerTarget");
        
        question = go.AddComponent<Question>();
        if(tweetStep != -1)
            question.Set1Option("Twitter", "Tweeted successfully!", "OK");
        else
            question.Set1Option("Twitter", "Tweet failed.\nError: " + tweetError, "OK");
        
        yield return mb.StartCoroutine(question.Ask());
        
        Object.Destroy (go);
        
        tweetStep = 0;
    }

    static void InitTwitterAfterLoginAndroid(string s)
    {
        InitTwitterAfterLogin();
    }

    /// <summary>
    /// Each call advances the chain by one stage. The first call initializes the client and
    /// returns, and the init event calls back in. Later calls open login if the user is not logged
    /// in, and otherwise post according to currentMode.
    /// </summary>
    public static void SendTwitter() {
        print ("send twitter");

        if (!initd) {
            print ("init twitter");

            TwitterAndroidManager.twitterInitializedEvent += TwitterInitializedAndroid;
            TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
            initd = true;
        } else {
            if (!TwitterAndroid.isLoggedIn() && !loggingIn) {
                RegisterTwitterLoginCallbacks();
                TwitterAndroid.showLoginDialog();
            } else {
                if(currentMode == 0)
                    ShareTwitterPost();
                else
                    SendScoreTwitter();
            }
        }
    }

    static void TwitterInitializedAndroid () {
        print ("twitter initialized called");

        // Unsubscribing before re-entering SendTwitter stops a later init event from starting the
        // chain again.
        TwitterAndroidManager.twitterInitializedEvent -= TwitterInitializedAndroid;

        SendTwitter();
    }

    static void RegisterTwitterLoginCallbacks () {
        loggingIn = true;

        TwitterAndroidManager.loginDidSucceedEvent += InitTwitterAfterLoginAndroid;
        TwitterAndroidManager.loginDidFailEvent += InitTwitterErrorLogin;
    }

    static void UnregisterTwitterLoginCallbacks() {
        loggingIn = false;

        TwitterAndroidManager.loginDidSucceedEvent -= InitTwitterAfterLoginAndroid;
        TwitterAndroidManager.loginDidFailEvent -= InitTwitterErrorLogin;
    }

    /// <summary>
    /// Reached from the login-success event through InitTwitterAfterLoginAndroid. The callbacks are
    /// removed before posting, so a later login does not post a second time.
    /// </summary>
    static void InitTwitterAfterLogin () {
        UnregisterTwitterLoginCallbacks();

        if(currentMode == 0)
            ShareTwitterPost();
        else
            SendScoreTwitter();
    }

    static void InitTwitterErrorLogin(string error)
    {
        UnregisterTwitterLoginCallbacks();

        if(retryLogin)
        {
            retryLogin = false;
            SendTwitter();
        }
        else
        {
            tweetStep = -1;
            tweetError = error;
        }
    }

    static void ShareTwitterPost () {
        string code = ValteRixPlayerPrefs.GetString("my_redemption_code", string.Empty);
        string postText;
        // A saved redemption code is included only when it is exactly eight characters long;
        // otherwise, including the empty default, the text without a code is posted.
        if(code.Length == 8)
        {
            postText = "Addicted to #RoadWarrior a gun n' wheels Android game! Use my code " + code + " and get " + GlobalVars.COINS_PER_FRIEND + " cash! Get it free http://bit.ly/us8Me3 from @Valterix";
        }
        else
        {
            postText = "Addicted to #RoadWarrior a gun n' wheels Android game! Get it free http://bit.ly/us8Me3 from @Valterix";
        }

        TwitterAndroid.postUpdate(postText);

        RegisterTwitterPostCallbacks();
    }

    static void SendScoreTwitter()
    {
        TwitterAndroid.postUpdate(postText);

        RegisterTwitterPostCallbacks();
    }

    /// <summary>
    /// Whichever result event fires, success or failure, unsubscribes both handlers, so each post
    /// handles one result.
    /// </summary>
    static void RegisterTwitterPostCallbacks() {
        TwitterAndroidManager.requestSucceededEvent += ShareTwitterAfterPostAndroid;
        TwitterAndroidManager.requestFailedEvent += ShareTwitterErrorPost;
    }

    static void UnregisterTwitterPostCallbacks() {
        TwitterAndroidManager.requestSucceededEvent -= ShareTwitterAfterPostAndroid;
        TwitterAndroidManager.requestFailedEvent -= ShareTwitterErrorPost;
    }
    
    /// <summary>
    /// Setting tweetStep to 2 ends the wait loop in the sharing coroutine, which then reports
    /// success.
    /// </summary>
    static void ShareTwitterAfterPost() {
        UnregisterTwitterPostCallbacks();

        posted = true;
        tweetStep = 2;
    }

    static void ShareTwitterAfterPostAndroid(object o) {
        ShareTwitterAfterPost();
    }    

    /// <summary>
    /// Setting -1 together with tweetError makes the waiting coroutine show this error text.
    /// </summary>
    static void ShareTwitterErrorPost(string error) {
        UnregisterTwitterPostCallbacks();

        tweetStep = -1;
        tweetError = error;
    }
}
