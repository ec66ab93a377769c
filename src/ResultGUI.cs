/*
 * Runs the post-race results screen. Start reads the race outcome from a ResultInfo object found
 * in the scene, updates and saves the best time for the race's special rule, builds the reward
 * rows and adds their total to the saved money, then wires the menu, garage and rate buttons. When
 * leaderboards can be used, it logs the player in if needed and posts the time. SetupPanel then
 * fetches the friends and weekly scores, while StateMachineRunner, started before the posting,
 * polls gameCenterStateMachine every frame. Once SetupPanel sets the state to friends, the runner
 * alternates the two lists forever, drawing them through SetDataPanel and SetEntry and fading them
 * in and out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultGUI : MonoBehaviour
{
    /// <summary>
    /// Number of leaderboard rows on the panel. SetEntry divides the span from ScoreTop to ScoreBot
    /// into this many minus one gaps.
    /// </summary>
    private const int rankingPositions = 6;
    public GameObject ScoreTop;
    public GameObject ScoreBot;
    /// <summary>
    /// Written by SetupPanel and by StateMachineRunner itself. The runner draws rows only in the
    /// friends and alltime states and just waits a frame in every other state.
    /// </summary>
    private GameCenterState gameCenterStateMachine;
    public GameObject PositionLabel;
    public GameObject NameLabel;
    public GameObject TimeLabel;
    public GameObject FriendsLabel;
    public GameObject AllTimeLabel;
    public GameObject LoadingImage;
    public GameObject LoadingText;
    /// <summary>
    /// Seconds each fully faded-in score list stays on screen before it fades out.
    /// </summary>
    public float timeWaitingInsideEachHighScores = 2.0f;    
    public GameObject backGround;
    /// <summary>
    /// Track-record bonus. It stays 0 unless Start finds a new record, and WriteFields adds its row
    /// only when it is non-zero.
    /// </summary>
    public int moneyTrackRecord;
    /// <summary>
    /// Best time for this race and rule, in the hundredths of a second that FormatTime reads. It is
    /// Int32.MaxValue when nothing is saved yet.
    /// </summary>
    public int levelBestTime;
    public GameObject bossDefeated;
    private bool isPlayerConnected = false;
    private Transform GarageBtn;
    private Transform MainMenuBtn;
    public Transform rewardsFirstLine;
    public Transform rewardsLastLine;
    public GameObject prefabRewardMoney;
    public GameObject prefabRewardDescription;
    /// <summary>
    /// Race outcome found in the scene at Start. It may be null, and most steps in Start and
    /// WriteFields check for that before reading it.
    /// </summary>
    [HideInInspector] public ResultInfo info;
    /// <summary>
    /// Value labels and description labels are added in pairs at the same index, so
    /// ConsolidateRewardsMoneyAndDescription can place each pair on one row.
    /// </summary>
    private List<GameObject> rewardsMoney;
    private List<GameObject> rewardsDescription;

    
    /// <summary>
    /// The waiting states cover the two fetches in SetupPanel; friends and alltime are the two
    /// displays the runner alternates between.
    /// </summary>
    public enum GameCenterState
    {
        none,
        waitingFriends,
        waitingAllTime,
        fadetofriends,
        friends,
        fadetoalltime,
        alltime
    }

    public struct PlayerEntryContainer
    {
        public string Name;
        public long Time;
        public int Rank;
    }

    static public bool receivedScores = false;
    List<LeaderboardScore> scoresFriends;
    List<LeaderboardScore> scoresAllTime;
    /// <summary>
    /// Labels made by SetEntry for the list now on screen. The runner fades them and destroys them
    /// before drawing the next list.
    /// </summary>
    public List<GameObject> Deletaveis = new List<GameObject>();

    /// <summary>
    /// Runs as a coroutine so it can wait for login and score posting. All reward, record and money
    /// work finishes before the first yield.
    /// </summary>
    private IEnumerator Start()
    {
        Input.multiTouchEnabled = false;     

        // Both list headers stay hidden until the runner shows one of them.
        FriendsLabel.active = false;
        AllTimeLabel.active = false;
        gameCenterStateMachine = GameCenterState.none;

        info = FindObjectOfType(typeof(ResultInfo)) as ResultInfo;

        bossDefeated.active = false;
        if (info != null)
        {
            // The banner shows only when the race was against a boss and the player finished
            // first.
            bossDefeated.active = info.isRunningAgainstBoss && info.racePosition == 1;
        }

        if (bossDefeated.active)
        {
        	FlurryPlugin.LogEvent("Boss" + SinglePlayerRaceControl.instance.raceSettings.raceDefinition.bossIndex + "Defeated", false);
        }
				
        if (info != null)
        {
            // Best times are stored under separate keys per special rule plus the race number, so
            // each rule keeps its own record. A missing key yields Int32.MaxValue, so the first
            // finish always counts as a record.
            if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.AllNitro)
            {
                // AllNitro
                levelBestTime = ValteRixPlayerPrefs.GetInt("LevelBestTimeAllNitro" + info.raceNumber, Int32.MaxValue);
            }
            else if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.NoWeapon)
            {
                // NoWeapon
                levelBestTime = ValteRixPlayerPrefs.GetInt("LevelBestTimeNoWeapon" + info.raceNumber, Int32.MaxValue);
            }
            else
            {
                // BonusTrack || NoSpecial
                levelBestTime = ValteRixPlayerPrefs.GetInt("LevelBestTime" + info.raceNumber, Int32.MaxValue);
            }
        }

        // Because the test is >=, a tie also counts as a record; bonus-track races never set or
        // reward one. Example: saved 12000 and raceTime 11950 give a bonus of 200, and 11950 is
        // stored.
        if (info != null && levelBestTime >= info.raceTime && RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.BonusTrack)
        {
            // 1. Bonus for new track record
            moneyTrackRecord = 200;
            // raceTime is truncated to an int before it is stored and shown.
            levelBestTime = (int)info.raceTime;

            if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.AllNitro)
            {
                // 2. All nitro
                ValteRixPlayerPrefs.SetInt("LevelBestTimeAllNitro" + info.raceNumber, levelBestTime);
            }
            else if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.NoWeapon)
            {
                // 3. No weapon
                ValteRixPlayerPrefs.SetInt("LevelBestTimeNoWeapon" + info.raceNumber, levelBestTime);
            }
            else
            {
                // 4. Normal
                ValteRixPlayerPrefs.SetInt("LevelBestTime" + info.raceNumber, levelBestTime);
            }
        }

        // Rescue the menu button
        IUIObject mainMenuControl = (IUIObject)transform.FindChild("MenuButton").GetComponent(typeof(IUIObject));
        // Input delegates receive every pointer event; Menu, Garage and Rate each filter by event
        // type.
        mainMenuControl.AddInputDelegate(Menu);

        // Rescue the garage button
        IUIObject garageControl = (IUIObject)transform.FindChild("GarageButton").GetComponent(typeof(IUIObject));
        garageControl.AddInputDelegate(Garage);

        IUIObject rateBtnControl = (IUIObject)transform.FindChild("Time").FindChild("HiddenRateButton").GetComponent(typeof(IUIObject));
        rateBtnControl.AddInputDelegate(Rate);

        // Destroy the logo...
        Destroy(transform.FindChild("Welrolin").gameObject);
        
        // Computes and saves the reward money and fills in the time labels. It must run after the
        // record check so that moneyTrackRecord and levelBestTime are final.
        WriteFields();
        ValteRixPlayerPrefs.Save();

        MainMenuBtn = transform.FindChild("MenuButton").FindChild("BotFundo");
        GarageBtn = transform.FindChild("GarageButton").FindChild("BotFundo");
        
        // Deactivates the background and all its children, then reactivates only the background
        // object itself.
        backGround.gameObject.SetActiveRecursively(false);
        backGround.gameObject.active = true;
        
        // Since && binds tighter than ||, the editor platform enters this branch regardless of
        // race rule, leaderboard support or network state.
        if (RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.BonusTrack && LeaderboardManager.IsLeaderboardAvailable() && Application.internetReachability != NetworkReachability.NotReachable || Application.platform == RuntimePlatform.OSXEditor)
        {

            if (!LeaderboardManager.IsPlayerLoggedIn())
            {
                this.LoadingImage.active = true;
                this.LoadingText.active = true;
                LoadingText.GetComponent<SpriteText>().Text = "WAITING FOR LOGIN";

                // Waits for the login request to finish. If the player is still not logged in, the
                // check below falls through to the not-logged-in text.
                LeaderboardRequestAction action = LeaderboardManager.AskPlayerLogin();

                yield return StartCoroutine(action.WaitForCompletion());
                print(action.errorMessage);
            }

            if (LeaderboardManager.IsPlayerLoggedIn() || Application.platform == RuntimePlatform.OSXEditor)
            {
                this.LoadingImage.active = true;
                this.LoadingText.active = true;
                LoadingText.GetComponent<SpriteText>().Text = "SUBMITTING YOUR SCORE TO OPENFEINT";

                isPlayerConnected = true;

                // Started here so it is already polling when SetupPanel later switches the state
                // to friends.
                StartCoroutine(StateMachineRunner());

            } else
            {
                LoadingText.GetComponent<SpriteText>().Text = "PLAYER NOT LOGGED IN";
            }
        } else
        {
            if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.BonusTrack)
            {
                LoadingText.GetComponent<SpriteText>().Text = "MODE NOT VALID FOR LEADERBOARDS";
            }
            else if (!LeaderboardManager.IsLeaderboardAvailable())
            {
                LoadingText.GetComponent<SpriteText>().Text = "LEADERBOARDS NOT SUPPORTED";
            }
            else
            {
                LoadingText.GetComponent<SpriteText>().Text = "CONNECTION FAILED";
            }
        }        
        
        // isPlayerConnected is set only in the logged-in branch above, so every failure message
        // leads to the else branch below.
        if (isPlayerConnected)
        {
            string raceTimeText = String.Empty;

            if (info != null)
            {
                raceTimeText = ResultGUI.FormatTime((int)info.raceTime);
            }

            // POST SCORES
            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                if (info != null)
                {
                    // The time is posted to the race's own board. Races under any rule other than
                    // NoWeapon and AllNitro are also posted to the board that GetLeaderboardID
                    // returns for 9.
                    yield return StartCoroutine(LeaderboardManager.PostScore(info.raceTime, raceTimeText, LeaderboardSettings.GetLeaderboardID(info.raceNumber)).WaitForCompletion());
                }
                if (info != null)
                {
                    if (RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.NoWeapon &&
                        RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.AllNitro)
                    {
                        yield return StartCoroutine(LeaderboardManager.PostScore(info.raceTime, raceTimeText, LeaderboardSettings.GetLeaderboardID(9)).WaitForCompletion());
                    }
                }
            }

            // Not awaited, so Start ends while the scores are still loading.
            StartCoroutine(SetupPanel());
        }
        else
        {
            // Leaves the failure text visible without the loading image.
            LoadingImage.active = false;
            LoadingText.active = true;
        }
    }

    /// <summary>
    /// Fills the reward rows, adds the total to the saved money and writes the race and record
    /// times. Positions 1, 2 and 3 get st, nd and rd; every other value, including 0, gets th.
    /// </summary>
    void WriteFields()
    {
        string placeSuffix = "th";

        if (info != null)
        {
            switch (info.racePosition)
            {
                case 1:
                    placeSuffix = "st";
                    break;
                case 2:
                    placeSuffix = "nd";
                    break;
                case 3:
                    placeSuffix = "rd";
                    break;
                default:
                    placeSuffix = "th";
                    break;
            }
        }

        InitRewardsMoneyAndDescription();
        // Bonus-track rows pay by car size. Example: 2 small and 1 big car destroyed list 2000 and
        // 1500.
        if (info != null && RaceSettings.Instance && RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.BonusTrack)
        {
            SetMoneyAndDescription(info.SmallCarsDestroyed * 1000, "SMALL CARS DESTROYED: " + info.SmallCarsDestroyed);
            SetMoneyAndDescription(info.MediumCarsDestroyed * 500, "MEDIUM CARS DESTROYED: " + info.MediumCarsDestroyed);
            SetMoneyAndDescription(info.BigCarsDestroyed * 1500, "BIG CARS DESTROYED: " + info.BigCarsDestroyed);
        }
        if (info != null && RaceSettings.Instance && RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.BonusTrack)
        {
            SetMoneyAndDescription(info.moneyPosition, "" + info.racePosition + placeSuffix + " PLACE");
            // NoWeapon races get no destroyed-cars row.
            if (RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.NoWeapon) SetMoneyAndDescription(info.moneyCarDestroyed, "CARS DESTROYED: " + info.carsDestroyed);
        }
        if (info != null) SetMoneyAndDescription(info.moneyFlipsDone, "FLIPS: " + info.flipsDone);
        if (info != null && RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.BonusTrack) SetMoneyAndDescription(info.moneyCollected, "MONEY COLLECTED");
        if (moneyTrackRecord != 0) 
        {
            if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.AllNitro)
            {
                SetMoneyAndDescription(moneyTrackRecord, "NEW \"ALL NITRO\" RECORD");
            }
            else if (RaceSettings.Instance.raceDefinition.specialRule == SpecialRule.NoWeapon)
            {
                SetMoneyAndDescription(moneyTrackRecord, "NEW \"NO WEAPON\" RECORD");
            }
            else
            {
                SetMoneyAndDescription(moneyTrackRecord, "NEW TRACK RECORD");
            }
        }
        // A positive percentage gets its own row and also scales the total below.
        int temporaryBonus = NotificationsHandler.totalTemporaryBonus;
        if (temporaryBonus > 0) SetPercentageAndDescription(temporaryBonus, "TEMPORARY BONUS!");

        Transform rewardsNode = transform.FindChild("Rewards");
        // Must come after every Set...AndDescription call, since it pads and positions the
        // finished lists.
        ConsolidateRewardsMoneyAndDescription(rewardsNode);

        int totalMoney = 0;
        if (info != null)
        {
            // Recomputed from info rather than from the row labels. The car-size payouts use the
            // same rates as the bonus-track rows.
            totalMoney = info.moneyPosition + info.moneyFlipsDone + info.moneyCollected + info.BigCarsDestroyed * 1500 + info.SmallCarsDestroyed * 1000 + info.MediumCarsDestroyed * 500 + info.moneyCarDestroyed + moneyTrackRecord;
        }
        // Example: 1000 with a 25% bonus gives (int)(1000 * 125 / 100f) = 1250. Any fraction is
        // truncated.
        totalMoney = (int)(totalMoney * (100 + temporaryBonus) / 100f);
        rewardsNode.FindChild("TotalCash").GetComponent<SpriteText>().Text = totalMoney.ToString();

        // Money starts from 2000 when nothing is saved, and each race's total accumulates on top
        // of it.
        int newMoney = ValteRixPlayerPrefs.GetInt("Money", 2000) + totalMoney;
        ValteRixPlayerPrefs.SetInt("Money", newMoney);
        ValteRixPlayerPrefs.Save();

        if (info != null)
        {
            transform.FindChild("Time").FindChild("YourTime").GetComponent<SpriteText>().Text = ResultGUI.FormatTime((int)info.raceTime);
            if (RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.BonusTrack)
            {
                // Shows the record as updated by Start, so after a new record this is the player's
                // own time.
                transform.FindChild("Time").FindChild("TrackRecord").GetComponent<SpriteText>().Text = ResultGUI.FormatTime(levelBestTime);
            }
            else
            {
                transform.FindChild("Time").FindChild("TrackRecord").GetComponent<SpriteText>().Text = "--:--:--";
            }
        }
    }

    /// <summary>
    /// Fresh lists on each call, so rows from an earlier call are never reused.
    /// </summary>
    private void InitRewardsMoneyAndDescription()
    {
        rewardsMoney = new List<GameObject>();
        rewardsDescription = new List<GameObject>();
    }
    
    /// <summary>
    /// Example: 25 is shown as "+25%".
    /// </summary>
    private void SetPercentageAndDescription(int percentage, string description)
    {
        SetStringAndDescription("+" + percentage + "%", description);
    }

    private void SetMoneyAndDescription(int money, string description)
    {
        SetStringAndDescription(money.ToString(), description);
    }

    /// <summary>
    /// Both prefabs must carry a SpriteText. The new labels stay unparented and unplaced until
    /// ConsolidateRewardsMoneyAndDescription runs.
    /// </summary>
    private void SetStringAndDescription(string text, string description)
    {
        GameObject rewardMoney = (GameObject) Instantiate(prefabRewardMoney);
        GameObject rewardDescription = (GameObject) Instantiate(prefabRewardDescription);
        SpriteText spriteMoney = rewardMoney.GetComponent<SpriteText>();
        SpriteText spriteDescription = rewardDescription.GetComponent<SpriteText>();

        spriteMoney.Text = text;
        spriteDescription.Text = description;

        rewardsMoney.Add(rewardMoney);
        rewardsDescription.Add(rewardDescription);
    }

    private void ConsolidateRewardsMoneyAndDescription(Transform rewardsNode)
    {
        // Preenchendo as vazias com string vazia...
        int nRewards = rewardsMoney.Count;
        // Pads with blank rows until there are at least five, so the rows keep an even spacing and
        // nRewards - 1 is never zero. More than five rows are all kept.
        while (nRewards < 5)
        {
            SetStringAndDescription(String.Empty, String.Empty);
            nRewards = rewardsMoney.Count;
        }

        // Values take the x of rewardsFirstLine and descriptions take the x of rewardsLastLine, so
        // the two markers also set both columns.
        float rewardsMoneyPosition = rewardsFirstLine.localPosition.x;
        float rewardsDescriptionPosition = rewardsLastLine.localPosition.x;
        float rewardsFirstLinePosition = rewardsFirstLine.localPosition.y;
        // Spreads the rows evenly from the first marker to the last. Example: first y 0, last y -2
        // and 5 rows give an interval of -0.5, so the rows sit at 0, -0.5, -1, -1.5 and -2.
        float rewardsLineInterval = (rewardsLastLine.localPosition.y - rewardsFirstLine.localPosition.y) / (nRewards - 1);
        for (int i = 0; i < nRewards; i++)
        {
            rewardsMoney[i].transform.parent = rewardsNode;
            rewardsMoney[i].transform.localPosition = new Vector3(rewardsMoneyPosition, rewardsFirstLinePosition + i * rewardsLineInterval, -0.01f);
            rewardsDescription[i].transform.parent = rewardsNode;
            rewardsDescription[i].transform.localPosition = new Vector3(rewardsDescriptionPosition, rewardsFirstLinePosition + i * rewardsLineInterval, -0.01f);
        }
    }
    
    private void Update()
    {   
        // Botão Voltar no Android
        if (AndroidHardButtons.Back == AndroidHardButtons.ButtonState.JustPressed)
        {
            // Same effect as a tap on the garage button, without its press and release handling.
            GlobalVars.goToStageSelect = false;
            GarageBtn.transform.rotation = new Quaternion(0, 0, 1, 0);
            GlobalVars.suggestion = string.Empty;

            LoadScreen.LoadUsingLoadingScreen("Garage");
        }
    }

    /// <summary>
    /// Time is in hundredths of a second, shown as minutes:seconds:hundredths. Example: 12345 gives
    /// 12345/6000 = 2, (12345/100)%60 = 3 and 12345%100 = 45, so "02:03:45"; minutes above 99 print
    /// with more digits.
    /// </summary>
    public static String FormatTime(int time)
    {
        return (time / 6000).ToString("00") + ":" + ((time / 100) % 60).ToString("00") + ":" + (time % 100).ToString("00");
    }

    /// <summary>
    /// Fetches the friends' all-time scores and then the week's scores, ranks 1 to 20 each, one
    /// after the other. It advances gameCenterStateMachine at each step so the runner starts
    /// drawing only after both fetches; in the editor it uses CreateDummyScores instead.
    /// </summary>
    IEnumerator SetupPanel()
    {
        LoadingImage.active = true;
        LoadingText.active = true;
        this.LoadingText.GetComponent<SpriteText>().Text = "RETRIEVING YOUR FRIENDS' DATA FROM OPENFEINT";
        this.gameCenterStateMachine = GameCenterState.waitingFriends;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            scoresFriends = this.CreateDummyScores(true);
        }
        else
        {
            LeaderboardRequestResult<List<LeaderboardScore>> friendsList = LeaderboardManager.RetrieveScores(true, LeaderboardSettings.GetLeaderboardID(info.raceNumber), LeaderboardTimeScope.AllTime, 1, 20);
            // The result may be null when the request fails; the runner treats null like an empty
            // list.
            yield return StartCoroutine(friendsList.WaitForCompletion());

            scoresFriends = friendsList.result;
        }

        LoadingText.GetComponent<SpriteText>().Text = "RETRIEVING DATA FROM THE BEST PLAYERS OF THIS WEEK FROM OPENFEINT";
        this.gameCenterStateMachine = GameCenterState.waitingAllTime;
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            this.scoresAllTime = this.CreateDummyScores(false);
        }
        else
        {
            LeaderboardRequestResult<List<LeaderboardScore>> allPlayersList = LeaderboardManager.RetrieveScores(false, LeaderboardSettings.GetLeaderboardID(info.raceNumber), LeaderboardTimeScope.Week, 1, 20);
            yield return StartCoroutine(allPlayersList.WaitForCompletion());

            scoresAllTime = allPlayersList.result;
        }

        LoadingImage.active = false;
        LoadingText.active = false;

        // Set even when both fetches failed; the runner then passes over each empty state and
        // keeps looping.
        this.gameCenterStateMachine = GameCenterState.friends;

        // Only a failure of both fetches is reported; a single successful list still cycles on its
        // own.
        if ((scoresFriends == null) && (scoresAllTime == null))
        {
            LoadingText.GetComponent<SpriteText>().Text = "RETRIEVE SCORES FAILED";
            LoadingText.active = true;
        }

        yield return null;
    }

    /// <summary>
    /// Used by SetupPanel in the editor in place of the leaderboard requests.
    /// </summary>
    List<LeaderboardScore> CreateDummyScores(bool friends)
    {
        List<LeaderboardScore> scores = new List<LeaderboardScore>();

        for (int i = 0; i < rankingPositions; i++)
        {
            Hashtable map = new Hashtable();
            map.Add("playerId", (friends ? "friend" : "pro") + i);
            map.Add("rank", 1 + i);
            map.Add("alias", (friends ? "Friend " : "Pro ") + i);
            map.Add("value", 1000 + 11 * i + (friends ? 0 : 1000));
            map.Add("isFriend", friends);
            map.Add("formattedValue", "11:22:33");
            map.Add("date", "123456.0");
        }

        return scores;
    }

    /// <summary>
    /// Hides the loading items and background, waits one second, then slides the screen left by the
    /// fixed offset. The slide takes about one second because elapsed seconds feed Lerp's t, which
    /// clamps at 1.
    /// </summary>
    IEnumerator moveResultScreen()
    {
        Vector3 original = this.transform.position;
        Vector3 deslocamento = new Vector3(-4.407495f, 0.0f, 0.0f);
        float tempo = 0.0f;
        yield return null;
        LoadingImage.active = false;
        LoadingText.active = false;
        backGround.gameObject.SetActiveRecursively(false);
        yield return new WaitForSeconds(1.0f);

        while (true)
        {
            tempo += Time.deltaTime;
            this.transform.position = Vector3.Lerp(original, original + deslocamento, tempo);
            if (tempo > 1.0f)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Finds the local player by alias. If the player's rank is six or better, or the player is not
    /// found (position stays -1), the first six entries are drawn in list order. Otherwise the
    /// first five are drawn and the player's own rank and time take the sixth row; a player ranked
    /// 14 sees ranks 1 to 5 and then "#14".
    /// </summary>
    private void SetDataPanel(List<LeaderboardScore> scores)
    {
        int position = -1;

        string playerName = LeaderboardManager.GetLocalPlayerName();
        string recordTime = string.Empty;

        foreach (LeaderboardScore score in scores)
        {
            if (playerName == score.alias)
            {
                position = score.rank;
                recordTime = score.formattedValue;

                break;
            }
        }

        if (position <= rankingPositions)
        {
            for (int i = 0; i < rankingPositions && i < scores.Count; i++)
            {
                // The row slot comes from the entry's rank, so rank 3 lands in slot 2.
                this.SetEntry(scores[i].rank - 1, scores[i].rank, scores[i].alias, scores[i].formattedValue);
            }
        }
        else
        {
            for (int i = 0; i < rankingPositions - 1; i++)
            {
                this.SetEntry(scores[i].rank - 1, scores[i].rank, scores[i].alias, scores[i].formattedValue);
            }

            this.SetEntry(rankingPositions - 1, position, playerName, recordTime);
        }
    }

    public void SetEntry(int pos, int rank, string alias, string score)
    {
        GameObject entryGUI;
        SpriteText entry;

        // delta is the gap between rows, and any rank of six or more goes to the last slot.
        // Example: ScoreTop y 3 and ScoreBot y 0 give delta 0.6, so rank 3 in slot 2 sits 1.2
        // below its template.
        float delta = (this.ScoreTop.transform.position.y - this.ScoreBot.transform.position.y) / (rankingPositions - 1);
        float y = (rank >= rankingPositions) ? (rankingPositions - 1) * delta : pos * delta;
        // Contador
        
        entryGUI = (GameObject)Instantiate(this.PositionLabel, this.PositionLabel.transform.position, Quaternion.identity);

        entry = entryGUI.GetComponent<SpriteText>();

        entry.transform.localPosition = new Vector3(entry.transform.localPosition.x, -y + entry.transform.localPosition.y, entry.transform.localPosition.z) ;
        
        entry.Text = "#" + rank.ToString();

        Deletaveis.Add(entryGUI);


        //NOME
        entryGUI = (GameObject)Instantiate(this.NameLabel, this.NameLabel.transform.position, Quaternion.identity);

        entry = entryGUI.GetComponent<SpriteText>();

        entry.transform.localPosition = new Vector3(entry.transform.localPosition.x, -y + entry.transform.localPosition.y, entry.transform.localPosition.z);
        
        // Names longer than 18 characters are cut to 18.
        entry.Text = (alias.Length > 18) ? alias.Substring(0, 18) : alias;

        Deletaveis.Add(entryGUI);



        //TEMPO DA CORRIDA
        entryGUI = (GameObject)Instantiate(this.TimeLabel, this.TimeLabel.transform.position, Quaternion.identity);

        entry = entryGUI.GetComponent<SpriteText>();

        entry.transform.localPosition = new Vector3(entry.transform.localPosition.x, -y + entry.transform.localPosition.y, entry.transform.localPosition.z);
        
        entry.Text = score;

        Deletaveis.Add(entryGUI);
    }

    /// <summary>
    /// Never ends. In friends and alltime it destroys the old rows, draws the list, fades it in
    /// over 26 frames, holds it for timeWaitingInsideEachHighScores, fades it out over 26 frames
    /// and hands over to the other state. A null or empty list passes straight to the other state
    /// one frame later.
    /// </summary>
    IEnumerator StateMachineRunner()
    {
        for (; ; )
        {
            switch (this.gameCenterStateMachine)
            {
                case GameCenterState.friends:
                    {
                        if (scoresFriends != null && scoresFriends.Count > 0)
                        {
                            this.AllTimeLabel.active = false;
                            this.FriendsLabel.active = true;
                            
                            
                            foreach (GameObject go in Deletaveis)
                            {
                                Destroy(go);
                            }
                            Deletaveis = new List<GameObject>();

                            SetDataPanel(scoresFriends);

                            if (Deletaveis != null && Deletaveis.Count > 0)
                            {
                                // Alpha rises 0, 10, … 250, one step per frame; the fade-out runs
                                // from 255 down to 5.
                                for (int i = 0; i < 255; i += 10)
                                {
                                    foreach (GameObject go in Deletaveis)
                                    {
                                        SpriteText sprite = go.GetComponent<SpriteText>();
                                        sprite.SetColor(new Color(sprite.color.r, sprite.color.g, sprite.color.b, i / 255.0f));
                                    }
                                    yield return null;
                                }
                            }
                            yield return new WaitForSeconds(this.timeWaitingInsideEachHighScores);

                            if (Deletaveis != null && Deletaveis.Count > 0)
                            {
                                for (int i = 255; i >= 0; i -= 10)
                                {
                                    foreach (GameObject go in Deletaveis)
                                    {
                                        SpriteText sprite = go.GetComponent<SpriteText>();
                                        sprite.SetColor(new Color(sprite.color.r, sprite.color.g, sprite.color.b, i / 255.0f));
                                    }
                                    yield return null;
                                }
                            }
                        }

                        // Set even when the friends list is empty, so the alternation never stops.
                        this.gameCenterStateMachine = GameCenterState.alltime;
                        break;
                    }
                case GameCenterState.alltime:
                    {
                        if (scoresAllTime != null && scoresAllTime.Count > 0)
                        {
                            this.AllTimeLabel.active = true;
                            this.FriendsLabel.active = false;

                            foreach (GameObject go in Deletaveis)
                            {
                                Destroy(go);
                            }
                            Deletaveis = new List<GameObject>();

                            SetDataPanel(scoresAllTime);

                            if (Deletaveis != null && Deletaveis.Count > 0)
                            {
                                for (int i = 0; i < 255; i += 10)
                                {
                                    foreach (GameObject go in Deletaveis)
                                    {
                                        SpriteText sprite = go.GetComponent<SpriteText>();
                                        sprite.SetColor(new Color(sprite.color.r, sprite.color.g, sprite.color.b, i / 255.0f));
                                    }
                                    yield return null;
                                }
                            }
                            yield return new WaitForSeconds(this.timeWaitingInsideEachHighScores);

                            if (Deletaveis != null && Deletaveis.Count > 0)
                            {
                                for (int i = 255; i >= 0; i -= 10)
                                {
                                    foreach (GameObject go in Deletaveis)
                                    {
                                        SpriteText sprite = go.GetComponent<SpriteText>();
                                        sprite.SetColor(new Color(sprite.color.r, sprite.color.g, sprite.color.b, i / 255.0f));
                                    }
                                    yield return null;
                                }
                            }
                        }
                        // Alltime always hands back to friends.
                        this.gameCenterStateMachine = GameCenterState.friends;
                        break;
                    }
            };
            yield return null;
        }
    }

    /// <summary>
    /// A press rotates the button background 180 degrees about Z to show it pressed. Release or
    /// moving off restores the identity rotation, and a tap clears the suggestion and loads the
    /// main menu.
    /// </summary>
    private void Menu(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GlobalVars.suggestion = String.Empty;
            LoadScreen.LoadUsingLoadingScreen("MainMenu");
            MainMenuBtn.transform.rotation = new Quaternion(0, 0, 1, 0);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            MainMenuBtn.transform.rotation = new Quaternion(0, 0, 1, 0);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            MainMenuBtn.transform.rotation = new Quaternion(0, 0, 0, 1);
        }
    }

    /// <summary>
    /// Same press and release handling as Menu. A tap also clears goToStageSelect and the
    /// suggestion before loading the Garage.
    /// </summary>
    private void Garage(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GlobalVars.goToStageSelect = false;
            GarageBtn.transform.rotation = new Quaternion(0, 0, 1, 0);
            GlobalVars.suggestion = String.Empty;

            LoadScreen.LoadUsingLoadingScreen("Garage");
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            GarageBtn.transform.rotation = new Quaternion(0, 0, 1, 0);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            GarageBtn.transform.rotation = new Quaternion(0, 0, 0, 1);
        }
    }

    /// <summary>
    /// A tap stores HasRated as 1, then opens the store review page on iPhone or Android; other
    /// platforms only get the flag.
    /// </summary>
    void Rate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ValteRixPlayerPrefs.SetInt("HasRated", 1);
            // Chamando aqui o review...
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_STORE_ID");
            }
            if (Application.platform == RuntimePlatform.Android) {
                Application.OpenURL("market://details?id=ANDROID_PACKAGE_ID");
            }
                
        }
    }
}
