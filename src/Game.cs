/*
 * Acts as the central singleton that keeps the player's bet, the symbols of the current spin and
 * the free-credit timers, and hands each spin result to the reacting games. A result arrives
 * either through the EntryResults setter, from server or spoofed data, or through RequestResult.
 * Both paths clear revealed items, fill Results via ChooseSymbolsSlots or ChooseSymbolsScratcher,
 * then call HandleResult on the game named Slots. Bet changes go through while at least one
 * reacting game is IDLE, and ManageBetLimit caps the bet from the stored credits. Free credits
 * come from three flags (timer, week-long absence, watched video) that GetFreeCreditAmount sums
 * and FinishedCollection clears, with state kept in the PlayerPrefs keys UserCredits, OutOfTokens
 * and LastPlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Awake stores this object in the static field read by Instance, so other scripts get null from
/// Instance until that Awake has run.
/// </summary>
public class Game : MonoBehaviour
{
    #region Fields

    // Max amount of time per frame the game is allowed to use
    // Set to 60 FPS
    [HideInInspector]
    public const float TargetFrameTime = 0.016f;

    // Array of GameObjects to represent the player's current bet
    public BetDisplay[] BetDisplay;

    // Length of time between getting free credits
    public float TimeToReward;

    // Singleton instance
    private static Game _instance;

    // Result code of the current spin
    [HideInInspector]
    public int Result;

    // Number of interactions revealed so far
    [HideInInspector]
    public int RevealedCount;

    // Indicates whether the game is in the minigame
    [HideInInspector]
    public bool InMinigame;

    // Symbol indices shown for the current game
    [HideInInspector]
    public int[] Results;

    // Index of the Creature that is the jackpot
    [HideInInspector]
    public int JackpotIndex;

    // Indicates the ometer has been requested and received at least once
    [HideInInspector]
    public bool IsStarted;

    // XML representation of ScratcherSplits.xml
    [HideInInspector]
    public XElement ScratcherSplits;

    // Sometimes it's nice to wait 45 minutes for no reason
    private bool _waitingForReward;
    /// <summary>
    /// Set in Start when at least FreeLongTokenTime minutes (a week) have passed since the stored
    /// LastPlay; adds FreeLongTokenAmount to the collectable credits until FinishedCollection
    /// clears it.
    /// </summary>
    public bool extraMoney;
    /// <summary>
    /// Set when WaitForFreeTokens finishes its countdown and Slots is idle; adds FreeTokenAmount to
    /// GetFreeCreditAmount.
    /// </summary>
    private bool freeTokenReady;
    /// <summary>
    /// Set by FinishedVideoAd; adds watchedVideoAdTokenAmount to the collectable credits until
    /// FinishedCollection clears it.
    /// </summary>
    public bool watchedVideoAd;

    #endregion Fields

    /// <summary>
    /// Label rewritten every frame by WaitForFreeTokens with the minutes and seconds left.
    /// </summary>
    [SerializeField]
    private SpriteText _countDown;

    /// <summary>
    /// Starts at 1 and is kept between 1 and MaxBet by the bet methods.
    /// </summary>
    private byte _currentBet = 1;

    private JObject _entryResults;

    private int _spinResult;

    // Current bet on the game, e.g.- "This many lines of this bet"
    [HideInInspector]
    public byte CurrentBet
    {
        get { return _currentBet; }
        set { _currentBet = value; }
    }

    // The highest bet available to the player at any given time
    public readonly byte constMaxBet = 3;

    /// <summary>
    /// ManageBetLimit recomputes this to a value from 1 to 4 from the stored credits; the initial 4
    /// only holds until Start calls it.
    /// </summary>
    public byte MaxBet = 4;

    // Converts the player's max bet into available credits
    // This value is used to determine the MaxBet for the player
    public readonly ushort BetMultiplier = 500;

    // Whether we're in the second chance at bonus
    [HideInInspector]
    public bool IsChain = true;
    
    // Acts as a container for all the different game elements
    public List<ReactingGame> ReactingGames = new List<ReactingGame>();

    // The amount of time the game waits to give free credits
    public readonly float FreeTokenDelay = 2700f; // 45 minutes

    // The amount of free credits given when the timer runs out
    public readonly int FreeTokenAmount = 6500;

    private int FreeLongTokenAmount = 5000;

    /// <summary>
    /// Read as minutes by TimeSpan.FromMinutes in Start, so 10080 is 7 days; also passed to the
    /// scheduled notification.
    /// </summary>
    private int FreeLongTokenTime = 10080;

    private int watchedVideoAdTokenAmount = 3000;

    #region Increment/decrement bet

    // Raises the player's bet if possible
    public void IncreaseBet()
    {
        // Goes on when at least one reacting game is IDLE; with an empty ReactingGames list All is
        // true, so the bet never changes.
        if (ReactingGames.All(g => g.State != ReactingGame.GameState.IDLE))
            return;

        // The limit sound still plays when the bet cannot rise, before the early return below.
        AudioController.Play(CurrentBet < MaxBet ? @"BetUp" : @"BetLimit");

        // If we're at max bet already, do nothing.
        if (CurrentBet == MaxBet)
            return;

        // Increment the bet and display it
        CurrentBet += (byte)(CurrentBet == MaxBet ? 0 : 1);
        // Every bet display is refreshed so they all show the same value.
        foreach (var b in BetDisplay)
            b.Display(CurrentBet);
    }

    // Lowers the player's bet if possible
    public void DecreaseBet()
    {
        if (ReactingGames.All(g => g.State != ReactingGame.GameState.IDLE))
            return;

        AudioController.Play(CurrentBet > 1 ? @"BetDown" : @"BetLimit");

        // If we're at a bet of 1, do nothing.
        if (CurrentBet == 1)
            return;

        // Decrement the bet and display it
        CurrentBet -= (byte)(CurrentBet == 1 ? 0 : 1);
        foreach (var b in BetDisplay)
            b.Display(CurrentBet);
    }

    // Sets the max bet of the player based on what they have
    public void ManageBetLimit()
    {
        Debug.Log("MANAGING BET LIMIT");

        // Credits above BetMultiplier*constMaxBet (1500) give 4; otherwise credits/500 + 1 when at
        // least 500, else 1. Example: 1200 credits gives 1200/500 = 2, so MaxBet 3; exactly 1500
        // gives 3 + 1 = 4; 499 gives 1.
        MaxBet = (byte)(PlayerPrefs.GetInt("UserCredits") > BetMultiplier*constMaxBet
            ? 4
            : PlayerPrefs.GetInt("UserCredits")/BetMultiplier > 0 
                  ? PlayerPrefs.GetInt("UserCredits")/BetMultiplier + 1
                  : 1);

        // A bet within the new limit stays as it is; only a bet above it is lowered and
        // redisplayed.
        if (CurrentBet <= MaxBet)
            return;

        CurrentBet = MaxBet;
        foreach (var b in BetDisplay)
            b.Display(CurrentBet);
    }

    #endregion

    #region Server Results Stuff

    [HideInInspector]
    public JObject UserData
    {
        get { return _userData; }
        set
        {
            // Assignments are dropped before IsStarted is set or while every reacting game is
            // NOT_IN_FOCUS, so the stored data stays the last accepted value.
            if (!IsStarted || ReactingGames.All(g => g.State == ReactingGame.GameState.NOT_IN_FOCUS))
                return;

            // The first accepted value always triggers top bar initialisation.
            var init = _userData == null;
            // A later value also re-initialises the top bar when its user_points token differs
            // from the stored one and the game named Slots is IDLE; this needs a reacting game
            // named Slots in the list.
            if (_userData != null && _userData["user_points"] != value["user_points"])
            {
                var slots = ReactingGames.Find(g => g.name == "Slots");
                if (slots.State == ReactingGame.GameState.IDLE)
                {
                    Debug.Log("GAME IDLE SET INIT TRUE");
                    init = true;
                }
            }
            _userData = value;
            if (!init)
                return;

            // Display setup, the jackpot coroutine and Show run only on the init paths above; any
            // other update just replaces the stored object.
            UITopBar.Instance.InitDisplay();
            StartCoroutine(UITopBar.Instance.InitJackpot());
            UITopBar.Instance.Show();
        }
    }

    private JObject _userData;
    [HideInInspector]
    public JObject EntryResults
    {
        // Lazily creates an empty object, so reads before the first result get an empty JObject
        // rather than null.
        get { return _entryResults ?? (_entryResults = new JObject()); }
        set
        {
            // Revealed lists are cleared before the new result is applied so no item from the
            // previous round carries over.
            foreach (var i in ReactingGames)
                i.Revealed.Clear();

            // 999 is rewritten to 12, the jackpot id that ChooseSymbolsScratcher checks;
            // SpoofResult sends 999 for request 12.
            if (value["win_id"].Value<int>() == 999)
                value["win_id"] = 12;

            _entryResults = value;

            // Demo spins leave the user's tokens untouched; real results copy user_tokens into
            // UserData, which must already hold an object.
            if (!_entryResults["demo_spin"].Value<bool>())
            {
                UserData["user_tokens"] = _entryResults["user_tokens"].Value<int>();
                UITopBar.Instance.UpdateDisplay();
            }

            // parsheet_id 2 selects the scratcher symbols and any other value the slots symbols;
            // either way the Slots game then handles the result.
            if (EntryResults["parsheet_id"].Value<int>() == 2)
                ChooseSymbolsScratcher();
            else
                ChooseSymbolsSlots();
            ReactingGames.Find(g => g.name == "Slots").HandleResult();
        }
    }

    #endregion

    public static Game Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        if (!PlayerPrefs.HasKey("OutOfTokens"))
            PlayerPrefs.SetString("OutOfTokens", string.Empty);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus != true)
            return;

        CalculateRewardTimerStart();
    }

    #region Coroutines

    /// <summary>
    /// Only one countdown runs at a time: a call made while one is waiting ends at once.
    /// </summary>
    public IEnumerator WaitForFreeTokens()
    {
        if (_waitingForReward)
            yield break;

        _waitingForReward = true;

        // TimeToReward counts up in seconds; CalculateRewardTimerStart may start it at or past
        // FreeTokenDelay, and then the loop ends immediately.
        while (TimeToReward < FreeTokenDelay)
        {
            TimeToReward += Time.deltaTime;
            // Example: 125 seconds left shows as "2:05", whole minutes then zero-padded seconds.
            var timeleft = Mathf.CeilToInt(FreeTokenDelay - TimeToReward);
            _countDown.Text = String.Format("{0}:{1}",
                timeleft / 60,
                (timeleft % 60).ToString("D2"));
            yield return null;
        }
            
        var slots = ReactingGames.Find(g => g.name == "Slots");
        // The reward waits until Slots reaches IDLE so the message does not appear mid-spin.
        while (slots.State != ReactingGame.GameState.IDLE)
            yield return null;

        freeTokenReady = true;
        MessageManager.Instance.DismissMessage(String.Empty);
        MessageManager.Instance.PopTokensMessage();
        // Cleared last, so a new countdown can start only after this reward has been flagged.
        _waitingForReward = false;
    }

    #endregion

    public void ResetChain()
    {
        IsChain = true;
        RevealedCount = 0;

        AskForRating.Instance.CheckRating();
        // When the week-absence bonus is pending, the top bar is hidden and the tokens message
        // shown so the player can collect it.
        if (extraMoney)
        {
            Debug.LogError("Is it me?");
            UITopBar.Instance.Hide();
            MessageManager.Instance.PopTokensMessage();
        }
    }

    #region Init

    public void Transition(string transition)
    {
        // The clip name must exist on the main camera's animation; Scratcher passes "From" plus
        // its object name.
        Camera.main.animation.Play(transition);
    }

    private void Start()
    {
        // On first run, credits are seeded from the startcreds element of the odds sheet.
        if (!PlayerPrefs.HasKey("UserCredits"))
            PlayerPrefs.SetInt("UserCredits", (int)OddsEngine.Instance.OddsSheet.Element("startcreds"));

        if (!AudioController.IsPlaying("ThemeSlots"))
            AudioController.PlayMusic("ThemeSlots");

        CalculateRewardTimerStart();
        // Runs after credits are seeded so MaxBet reflects them.
        ManageBetLimit();

        // Register to Google Cloud Messaging
        // Must obviously implement the corresponding events
        GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
        GoogleCloudMessaging.checkForNotifications();

        // Earlier notifications are cancelled before one is scheduled with FreeLongTokenTime, so
        // each launch replaces it instead of stacking another.
        ELANManager.CancelAllNotifications();
        ELANManager.SendNotification("Pool with Pals", "5,000 FREE credits have magically appeared!  Collect now before they disappear.", FreeLongTokenTime); // 1 Week

        extraMoney = false;
        if (PlayerPrefs.HasKey("LastPlay"))
        {
            var lastPlay = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("LastPlay")));
            var timePass = DateTime.Now.Subtract(lastPlay);
            // Remaining = 7 days minus the time since LastPlay. Example: a last play 8 days ago
            // leaves -1 day, every component 0 or negative, so extraMoney is set; 3 days ago
            // leaves 4 days and nothing changes.
            timePass = TimeSpan.FromMinutes(FreeLongTokenTime).Subtract(timePass);

            if (timePass.Seconds <= 0 && timePass.Minutes <= 0 && timePass.Hours <= 0 && timePass.Days <= 0)
            {
                Debug.LogError("A lot fo time has past");
                extraMoney = true;
            }
        }
        // LastPlay is overwritten on every Start, so the week is measured from the latest launch.
        PlayerPrefs.SetString("LastPlay", DateTime.Now.ToBinary().ToString());
    }

    private void CalculateRewardTimerStart()
    {
        var lastPlay = DateTime.MinValue;

        // Awake seeds OutOfTokens with an empty string, which fails to parse and leaves
        // TimeToReward at -1 with no countdown.
        if (DateTime.TryParse(PlayerPrefs.GetString("OutOfTokens"), out lastPlay))
        {
            // At two days or more the full delay counts as elapsed, so the reward comes as soon as
            // Slots is idle; otherwise the elapsed seconds count toward the 2700-second delay.
            if (DateTime.Now.Subtract(lastPlay).TotalDays >= 2)
                TimeToReward = FreeTokenDelay;
            else
                TimeToReward = (float)DateTime.Now.Subtract(lastPlay).TotalSeconds;

            // The countdown runs only while credits are below 500; with enough credits the stored
            // time is cleared, so later calls take the -1 path.
            if (PlayerPrefs.GetInt("UserCredits") < BetMultiplier)
                StartCoroutine(WaitForFreeTokens());
            else
                PlayerPrefs.SetString("OutOfTokens", String.Empty);
        }
        else
            TimeToReward = -1;
    }

    #endregion

    #region Debug Logic

    /// <summary>
    /// Local path that skips EntryResults: clears reveals, picks slot symbols from OddsEngine and
    /// hands off to Slots.
    /// </summary>
    public void RequestResult()
    {
        foreach (var i in ReactingGames)
            i.Revealed.Clear();

        ChooseSymbolsSlots();
        ReactingGames.Find(g => g.name == "Slots").HandleResult();
    }

    /// <summary>
    /// Takes 8 seconds in all: 6 seconds of waiting, then Pick3 is shown for 2 seconds and hidden.
    /// </summary>
    public IEnumerator ShowTransitionMessages()
    {
        // Show stuff like our transition doing effect
        yield return new WaitForSeconds(2f);

        // You guessed it, seriously just for show
        yield return new WaitForSeconds(2f);

        // Still just showing you, so get used to it
        yield return new WaitForSeconds(2f);

        UITopBar.Instance.TogglePick3(true);

        // Because we're a totally legitimate company and we seriously
        // use this crap during production
        yield return new WaitForSeconds(2f);

        UITopBar.Instance.TogglePick3(false);
    }

    #endregion

    #region Randomization

    public void ChooseSymbolsSlots()
    {
        Results = new int[3];
        Result = OddsEngine.Instance.GetResult();
        FlurryAndroid.logEvent("Spin",
            new Dictionary<string, string>()
        {
           {"PointsLeft", PlayerPrefs.GetInt("UserCredits").ToString()},
           {"Bet", CurrentBet.ToString()},
           {"Won", Result.ToString()}
        });

        Debug.Log("Return Code = " + Result);
        // Positive code: all three reels show Result, and with 50% chance one random reel (0 to 2)
        // is replaced by 0.
        if (Result > 0) // Matches
        {
            for (var i = 0; i < 3; ++i)
                Results[i] = Result;
            if (UnityEngine.Random.Range(0f, 1f) > .5f)
                Results[UnityEngine.Random.Range(0, 3)] = 0;
        }
        else if (Result == 0) // No matches, or specific match
        {
            Results = RandomSequence();

            if (UnityEngine.Random.Range(0f, 1f) > .5f)
            {
                // Within that half, 25% set reel 0 or 1 to 0 and 75% copy reel 0 onto reel 1, so
                // of all zero results 12.5% get a 0 and 37.5% a matching first pair.
                if(UnityEngine.Random.Range(0f, 1f) > .75)
                {
                    Results[UnityEngine.Random.Range(0, 2)] = 0;
                }
                else
                {
                    Results[1] = Results[0];
                }
            }
        }
        else
        {
            // Negative codes leave Results as three zeros.
            Debug.Log("Unhandled State");
        }
    }

    public void ChooseSymbolsScratcher()
    {
        Results = new int[3];

        var result = EntryResults["win_id"].Value<int>();
        // JackpotIndex is fixed at 11, and win_id 12 fills all three positions with it.
        JackpotIndex = 11;
        if (EntryResults["win_id"].Value<int>() == 12)
        {
            for (var i = 0; i < 3; i++)
                Results[i] = JackpotIndex;
        }
        else if (EntryResults["increased_pts"].Value<int>() > 0)
        {
            // A point win puts symbol 13 at one random position among three distinct random
            // symbols.
            var dv = UnityEngine.Random.Range(0, 3);
            var val = EntryResults["increased_pts"].Value<int>();
            Results = RandomSequence();

            Results[dv] = 13;
            // The split element for this point value must exist; when it has content, half the
            // time a second position also gets 13, which Scratcher reads as a split of the points.
            // RandomSequence never yields 13, so the while loop stops at one of the other two
            // positions.
            if (ScratcherSplits.Element("v" + val).IsEmpty == false && UnityEngine.Random.Range(0f, 1f) > .5f)
            {
                while (Results[dv] == 13)
                    dv = UnityEngine.Random.Range(0, 3);
                Results[dv] = 13;
            }
        }
        else
        {
            switch (result)
            {
                // win_id 0 gets three distinct symbols; any other id leaves three zeros.
                case  0: // No matches, or specific match
                    Results = RandomSequence();
                    break;
                default:
                    Debug.Log("Unhandled State");
                    break;
            }
        }

        // Matches the exact type; each Scratcher reloads its point total from EntryResults, so
        // this must run after EntryResults is set.
        foreach (var s in ReactingGames.Where(g => g.GetType() == typeof(Scratcher)))
            ((Scratcher)s).Prepare();
    }

    // Utility function to generate an array of distinct random integers
    protected int[] RandomSequence()
    {
        var ret = new int[3];
        for (var i = 0; i < 3; i++)
        {
            var a = UnityEngine.Random.Range(0, 12);
            // Rejects repeats and 1; since ret starts as zeros, 0 is rejected too, so each value
            // comes from 2 to 11 and the loop always finds a free one.
            while (ret.Contains(a) || (a == 1))
                a = UnityEngine.Random.Range(0, 12);
            ret[i] = a;
        }

        return ret;
    }

    // Credit tier derived from creature image position
    public int GetTier(int index)
    {
        // Example: index 6 gives tier 2, 0 gives 5, 13 gives 6, and anything outside 0 to 13 gives
        // 0.
        switch (index)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                return 1;
            case 5:
            case 6:
            case 7:
            case 8:
                return 2;
            case 9:
            case 10:
            case 11:
            case 12:
                return 3;
            case 0:
                return 5;
            case 13: // scratcher
                return 6;
            default:
                return 0;
        }
    }

    #endregion

    public IEnumerator SpoofResult(string request)
    {
        Debug.Log("SPOOFING RESULTS");
        int pts;
        // request must be an integer string, since int.Parse throws otherwise; ids 2 to 12 map to
        // point amounts and all others give 0.
        switch (int.Parse(request))
        {
            case 2:
                pts = 50;
                break;
            case 3:
                pts = 100;
                break;
            case 4:
                pts = 250;
                break;
            case 5:
                pts = 500;
                break;
            case 6:
                pts = 1000;
                break;
            case 7:
                pts = 2500;
                break;
            case 8:
                pts = 5000;
                break;
            case 9:
                pts = 7500;
                break;
            case 10:
                pts = 10000;
                break;
            case 11:
                pts = 25000;
                break;
            case 12:
                pts = 1000000;
                break;
            default:
                pts = 0;
                break;
        }
        var tmp = new JObject();
        tmp["user_points"] = 10000;
        tmp["increased_plays"] = 0;
        tmp["jackpot_dollar_value"] = 100;
        tmp["user_tokens"] = 99;
        tmp["increased_pts"] = pts;
        // Request 12 goes out as 999, which the EntryResults setter turns back into 12.
        if(int.Parse(request) != 12)
            tmp["win_id"] = int.Parse(request);
        else
            tmp["win_id"] = 999;
        tmp["totalplays"] = 100;
        // parsheet_id 1 routes to the slots symbols, and demo_spin true keeps the user's tokens
        // unchanged.
        tmp["parsheet_id"] = 1;
        tmp["demo_spin"] = true;
        Debug.Log(tmp);
        // Assigning runs the whole EntryResults setter, including HandleResult on Slots, before
        // the one-second wait.
        EntryResults = tmp;
        yield return new WaitForSeconds(1f);
        UITopBar.Instance.UpdateDisplay();
    }

    public int GetFreeCreditAmount()
    {
        // Example: timer reward plus week bonus gives 6500 + 5000 = 11500; all three flags give
        // 14500.
        var retAmount = 0;

        if (freeTokenReady)
            retAmount += FreeTokenAmount;

        if (extraMoney)
            retAmount += FreeLongTokenAmount;

        if(watchedVideoAd)
            retAmount += watchedVideoAdTokenAmount;

        return retAmount;
    }

    /// <summary>
    /// Clears every pending source so the next GetFreeCreditAmount returns 0 until a flag is set
    /// again.
    /// </summary>
    public void FinishedCollection()
    {
        extraMoney = false;
        freeTokenReady = false;
        watchedVideoAd = false;
    }

    public void FinishedVideoAd()
    {
        Debug.Log("FinishedVideoAd");
        // Set before PopTokensMessage, so any GetFreeCreditAmount call from then on includes the
        // 3000 video credits.
        watchedVideoAd = true;
        MessageManager.Instance.PopTokensMessage();
    }
}
