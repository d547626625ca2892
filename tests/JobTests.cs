using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the game, played through the host's commands.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartShowsTheTopBarWithTheStartCreditsAndFullReels()
    {
        Play.Start();

        Assert.False(Play.Showing("UICamera/Title"));
        Assert.True(Play.Showing("UICamera/TopBar"));
        Assert.Equal("5,000", Play.Credits);
        Assert.Equal(ReactingGame.GameState.IDLE, Play.Slots.State);
        // After start the title is gone, the top bar shows the 5,000 starting credits, and six
        // item lines under each of Reel 1, 2 and 3 show that every reel was filled.
        var items = Host.Show().Where(l => l.StartsWith("item Slots/Reel")).ToList();
        foreach (var reel in new[] { 1, 2, 3 })
            Assert.Equal(6, items.Count(l => l.StartsWith("item Slots/Reel " + reel + "/Items/Item")));
    }

    [Fact]
    public void SpinTakesTheBetAndStopsOnTheChosenSymbols()
    {
        Play.Start();
        // A swipe of 2 is too short to spin, so no Return Code is printed and no credits are
        // taken; the -20 swipe that follows does spin.
        Play.Do("swipe Slots/Sheet 2", "wait 2");
        Assert.DoesNotContain("Return Code", Play.Output);
        Assert.Equal("5,000", Play.Credits);

        Play.Do("swipe Slots/Sheet -20");
        // The bet is taken as soon as the spin starts, before the reels stop: 5,000 - 250 = 4,750.
        Assert.Equal("4,750", Play.Credits);
        Play.Do("wait 30");

        // Once the reels settle, four things must agree with Game.Instance.Result and Results: the
        // printed Return Code, the credits (4,750 plus the bet-1 payout of that result), each
        // reel's revealed item and its ReelArtifact sprite.
        var result = Game.Instance.Result;
        Assert.Contains("Return Code = " + result, Play.Output);
        Assert.Equal((4750 + Play.Payout(result, 1)).ToString("N0"), Play.Credits);
        var shown = Host.Show().ToList();
        for (var reel = 0; reel < 3; reel++)
        {
            var item = Play.Slots.Revealed[reel];
            Assert.Equal(Game.Instance.Results[reel], item.ItemIndex);
            Assert.Contains("item " + Host.Path(item.gameObject) + ": ReelArtifact" + item.ItemIndex, shown);
        }
        Assert.Equal(ReactingGame.GameState.IDLE, Play.Slots.State);
    }

    [Fact]
    public void WinIsCountedIntoCreditsAndSkipJumpsToTheEnd()
    {
        // The test relies on seed 3 giving a winning spin, and the payout > 0 assert guards that
        // assumption.
        Play.Start(seed: 3);
        Play.Do("swipe Slots/Sheet -20", "wait 4");
        var payout = Play.Payout(Game.Instance.Result, 1);
        Assert.True(payout > 0);
        // Skip sets the points counter straight to the full payout instead of letting it count up.
        Play.Do("tap Slots/PointsCounter/Skip");

        Assert.Equal(payout.ToString("N0"), Play.Text("Slots/PointsCounter"));
        Play.Do("wait 10");
        // The win is saved as an int in PlayerPrefs: 4,750 plus the payout.
        Assert.Equal(4750 + payout, PlayerPrefs.GetInt("UserCredits"));
        Assert.Equal((4750 + payout).ToString("N0"), Play.Credits);

        // The same seed under de-DE repeats the outcome, so the saved int must match and the shown
        // text must equal N0 formatting in the current culture.
        Play.Start(() => CultureInfo.CurrentCulture = new CultureInfo("de-DE"), seed: 3);
        Play.Do("swipe Slots/Sheet -20", "wait 20");
        Assert.Equal(4750 + payout, PlayerPrefs.GetInt("UserCredits"));
        Assert.Equal((4750 + payout).ToString("N0"), Play.Credits);
    }

    [Fact]
    public void BetStepsWithinTheLimitTheCreditsAllow()
    {
        Play.Start();
        // Select is lazy, so the four taps happen only when ToArray runs below, each tap followed
        // by reading the bet display.
        var shown = new[] { 1, 2, 3, 4 }.Select(_ =>
        {
            Play.Do("tap Slots/Bet/Increase");
            return Play.Text("Slots/Bet/Display/Text");
        });
        // From the start bet, three steps show 500, 1000 and 1500. The fourth stays at 1500 and
        // plays BetLimit, which is the last output line mentioning Bet.
        Assert.Equal(new[] { "500", "1000", "1500", "1500" }, shown.ToArray());
        Assert.EndsWith("AudioController.Play BetLimit", Play.Output.Trim().Split('\n').Last(l => l.Contains("Bet")).Trim());
        Play.Do("tap Slots/Bet/Decrease");
        Assert.Equal("1000", Play.Text("Slots/Bet/Display/Text"));

        // With 700 credits the second step is refused because 1000 would exceed them, so the
        // display stays at 500 and CurrentBet at 2.
        Play.Start(() => PlayerPrefs.SetInt("UserCredits", 700));
        Play.Do("tap Slots/Bet/Increase", "tap Slots/Bet/Increase");
        Assert.Equal("500", Play.Text("Slots/Bet/Display/Text"));
        Assert.Equal(2, Game.Instance.CurrentBet);
    }

    [Fact]
    public void OutOfCreditsCountsDownToFreeCredits()
    {
        // 100 credits cannot cover the 250 a spin costs, so the swipe opens the tokens panel with
        // a 45:00 countdown.
        Play.Start(() => PlayerPrefs.SetInt("UserCredits", 100));
        Play.Do("swipe Slots/Sheet -20");
        Assert.True(Play.Showing("UICamera/Messages/TokensPanel"));
        Assert.Equal("45:00", Play.Text("UICamera/Messages/TokensPanel/Countdown"));

        // 2700 seconds is the whole 45:00, after which the collect panel offers 6,500. Collecting
        // gives 100 + 6,500 = 6,600 and clears the saved OutOfTokens text.
        Play.Do("wait 2700");
        Assert.True(Play.Showing("UICamera/Messages/CollectPanel"));
        Assert.Equal("6,500", Play.Text("UICamera/Messages/CollectPanel/Amount"));
        Play.Do("tap UICamera/Messages/CollectPanel/Collect", "wait 10");
        Assert.Equal(6600, PlayerPrefs.GetInt("UserCredits"));
        Assert.Equal("6,600", Play.Credits);
        Assert.Equal("", PlayerPrefs.GetString("OutOfTokens"));
    }

    [Fact]
    public void LongAbsenceOffersABonus()
    {
        // 7 * 24 * 60 = 10080, the same figure the start-up notification carries. One more than
        // that offers a 5,000 bonus (5,000 + 5,000 = 10,000), while two fewer offers none.
        Play.Start(() => PlayerPrefs.SetString("LastPlay", Play.LongAgo(7 * 24 * 60 + 1)));
        Assert.True(Play.Showing("UICamera/Messages/CollectPanel"));
        Assert.Equal("5,000", Play.Text("UICamera/Messages/CollectPanel/Amount"));
        Play.Do("tap UICamera/Messages/CollectPanel/Collect", "wait 10");
        Assert.Equal(10000, PlayerPrefs.GetInt("UserCredits"));

        Play.Start(() => PlayerPrefs.SetString("LastPlay", Play.LongAgo(7 * 24 * 60 - 2)));
        Assert.False(Play.Showing("UICamera/Messages/CollectPanel"));
    }

    [Fact]
    public void WatchedVideoIsRewarded()
    {
        Play.Start();
        // The host's video command raises the ad events. The reward is 3,000, so 5,000 becomes
        // 8,000.
        Play.Do("video");
        Assert.Equal("3,000", Play.Text("UICamera/Messages/CollectPanel/Amount"));
        Play.Do("tap UICamera/Messages/CollectPanel/Collect", "wait 10");
        Assert.Equal(8000, PlayerPrefs.GetInt("UserCredits"));
    }

    [Fact]
    public void TenSpinsFillTheMeterAndOpenTheMinigame()
    {
        // The test relies on seed 2 so that ten spins leave the meter at least half full and open
        // a Minigame0 game, which must be the only reacting game still IDLE.
        Play.Start(seed: 2);
        for (var spin = 0; spin < 10; spin++)
            Play.Do("swipe Slots/Sheet -20", "wait 12");
        Assert.True(PlayerPrefs.GetFloat("MeterProgress") >= 0.5f);
        var minigame = Game.Instance.ReactingGames.Single(g => g.State == ReactingGame.GameState.IDLE);
        Assert.StartsWith("Minigame0", minigame.name);
        Assert.True(Game.Instance.InMinigame);
        var symbols = Game.Instance.Results.ToArray();
        var credits = PlayerPrefs.GetInt("UserCredits");

        // Each tapped door reveals the result symbol for its turn: the first door shows
        // Results[0], the second Results[1] and the third Results[2].
        foreach (var door in new[] { 1, 4, 6 })
            Play.Do("tap " + minigame.name + "/Door" + door, "wait 2");
        var shown = Host.Show().ToList();
        Assert.Contains("item " + minigame.name + "/Door1/Item: ReelArtifact" + symbols[0], shown);
        Assert.Contains("item " + minigame.name + "/Door4/Item: ReelArtifact" + symbols[1], shown);
        Assert.Contains("item " + minigame.name + "/Door6/Item: ReelArtifact" + symbols[2], shown);

        // When the minigame ends, the bet-1 payout of its result is added to the credits saved
        // before the doors, and play returns to the idle reels.
        Play.Do("wait 15");
        Assert.Equal(credits + Play.Payout(Game.Instance.Result, 1), PlayerPrefs.GetInt("UserCredits"));
        Assert.Equal(ReactingGame.GameState.IDLE, Play.Slots.State);
        Assert.False(Game.Instance.InMinigame);
    }

    [Fact]
    public void ShopListsPacksAndBillingAnswersUnpaid()
    {
        Play.Start();
        Play.Do("tap Slots/Menu");
        Assert.True(Play.Showing("UICamera/Settings"));
        var bar = "UICamera/Settings/Purchase/List/CreditsBar(Clone)/1";
        Assert.Equal("60,000", Play.Text(bar + "/Amt"));
        Assert.Equal("$4.99", Play.Text(bar + "/Price"));
        Play.Do("tap " + bar, "tap UICamera/Settings/Purchase/Buy");
        Assert.Contains("GoogleIAB.purchaseProduct credits_medium", Play.Output);
        Assert.Contains("purchaseFailedEvent", Play.Output);
        Assert.True(Play.Find("UICamera/Settings/Purchase/Buy").GetComponent<UIButton>().controlIsEnabled);
        Assert.Equal(5000, PlayerPrefs.GetInt("UserCredits"));

        // With no connection, Buy opens the internet panel instead of purchasing. Reachability is
        // then set back for the steps after.
        Application.internetReachability = NetworkReachability.NotReachable;
        Play.Do("tap UICamera/Settings/Purchase/Buy");
        Assert.True(Play.Showing("UICamera/Messages/InternetPanel"));
        Play.Do("tap UICamera/Messages/InternetPanel/OK");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Once test purchases pay, Buy completes the pack already selected: 5,000 + 60,000 =
        // 65,000, and the settings close.
        GoogleIAB.testPurchasesPay = true;
        Play.Do("tap Slots/Menu", "tap UICamera/Settings/Purchase/Buy");
        Assert.Equal(65000, PlayerPrefs.GetInt("UserCredits"));
        Assert.False(Play.Showing("UICamera/Settings"));
    }

    [Fact]
    public void TopBarBuyOpensTheShopOnlyWhenNoMessageShows()
    {
        Play.Start(() => PlayerPrefs.SetInt("UserCredits", 100));
        // The tokens panel from the refused spin keeps the top bar's Buy from opening the shop.
        // After OK, Buy opens settings on the purchase tab, where bar 2 is 150,000, and hides the
        // top bar.
        Play.Do("swipe Slots/Sheet -20", "wait 2", "tap UICamera/TopBar/Buy", "wait 1");
        Assert.True(Play.Showing("UICamera/Messages/TokensPanel"));
        Assert.False(Play.Showing("UICamera/Settings"));

        Play.Do("tap UICamera/Messages/TokensPanel/OK", "wait 1", "tap UICamera/TopBar/Buy", "wait 1");
        Assert.True(Play.Showing("UICamera/Settings"));
        Assert.True(Play.Showing("UICamera/Settings/Purchase"));
        Assert.Equal("150,000", Play.Text("UICamera/Settings/Purchase/List/CreditsBar(Clone)/2/Amt"));
        Assert.False(Play.Showing("UICamera/TopBar"));
    }

    [Fact]
    public void SettingsSaveVolumesAndUnmutingRestoresTheSavedOne()
    {
        Play.Start();
        // The slider saves MusicVolume and sets the Music category volume. The toggle at 0 mutes
        // the category and saves MusicEnabled as 0, and toggling back restores the saved 0.3.
        Play.Do("tap Slots/Menu", "slide UICamera/Settings/Audio/Music:Slider 0.3");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.3f, AudioController.categoryVolumes["Music"]);
        Play.Do("slide UICamera/Settings/Audio/Music:Toggle 0");
        Assert.Equal(0f, AudioController.categoryVolumes["Music"]);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
        Play.Do("slide UICamera/Settings/Audio/Music:Toggle 1");
        Assert.Equal(0.3f, AudioController.categoryVolumes["Music"]);

        // Switching tabs plays ButtonClick. Close hides the settings and brings the top bar back.
        Play.Do("tap UICamera/Settings/AudioTab");
        Assert.Contains("AudioController.Play ButtonClick", Play.Output);
        Play.Do("tap UICamera/Settings/Close");
        Assert.False(Play.Showing("UICamera/Settings"));
        Assert.True(Play.Showing("UICamera/TopBar"));
    }

    [Fact]
    public void PaytableShowsEachTiersPayouts()
    {
        Play.Start();
        Play.Do("tap Slots/Paytable");
        Assert.True(Play.Showing("UICamera/Settings"));
        Assert.True(Play.Showing("UICamera/Settings/Combos"));
        Assert.False(Play.Showing("UICamera/Settings/Purchase"));
        // All 44 cells (11 tiers by bets 1 to 4) must equal Play.Payout formatted with N0.
        for (var tier = 1; tier <= 11; tier++)
            for (var bet = 1; bet <= 4; bet++)
                Assert.Equal(Play.Payout(tier, bet).ToString("N0"), Play.Text("UICamera/Settings/Combos/List/tier" + tier + "/Values/x" + bet));

        // Under de-DE the cells follow that culture, so tier 1 at bet 3 reads 1.000.
        Play.Start(() => CultureInfo.CurrentCulture = new CultureInfo("de-DE"));
        Play.Do("tap Slots/Paytable");
        Assert.Equal("1.000", Play.Text("UICamera/Settings/Combos/List/tier1/Values/x3"));
    }

    [Fact]
    public void RatingPromptPostsRatingsAndCappedFeedback()
    {
        // A LastRate of LongAgo(11) makes the rating prompt appear after one spin.
        Play.Start(() => PlayerPrefs.SetString("LastRate", Play.LongAgo(11)));
        Play.Do("swipe Slots/Sheet -20", "wait 20");
        Assert.True(Play.Showing("UICamera/Rating"));
        Play.Do("tap UICamera/Rating/Stars/Star5", "tap UICamera/Rating/High/Sure");
        // Five stars and Sure post rating=5 with empty feedback and did_store_rate=1, open the
        // store page and save Rated as 1.
        Assert.Contains("&rating=5&feedback=&did_store_rate=1&", Play.Output);
        Assert.Contains("WWW POST https://", Play.Output);
        Assert.False(Play.Showing("UICamera/Rating"));
        Assert.True(Play.Showing("UICamera/TopBar"));
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=", Play.Output);
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));

        Play.Start(() => PlayerPrefs.SetString("LastRate", Play.LongAgo(11)));
        Play.Do("swipe Slots/Sheet -20", "wait 20", "tap UICamera/Rating/Stars/Star2", "tap UICamera/Rating/Low/TextField");
        // 300 typed characters are cut to 217 in the posted feedback. A two-star rating posts
        // did_store_rate=0 but still saves Rated as 1.
        Play.Do("type " + new string('a', 300), "tap UICamera/Rating/Low/Send");
        Assert.Contains("&rating=2&feedback=" + new string('a', 217) + "&did_store_rate=0&", Play.Output);
        Assert.False(Play.Showing("UICamera/Rating"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
    }

    [Fact]
    public void IdlePlayerIsRemindedToSwipe()
    {
        Play.Start();
        // The swipe reminder is not running after 7 seconds idle but is playing SwipeFingerRight
        // after 9.
        Play.Do("wait 7");
        Assert.DoesNotContain(Host.Show(), l => l.StartsWith("anim Slots/SwipeReminder"));
        Play.Do("wait 2");
        Assert.Contains("anim Slots/SwipeReminder: SwipeFingerRight", Host.Show());
    }

    [Fact]
    public void MessagesShowOneAtATimeAndHandTheInputBack()
    {
        Play.Start();
        // Of two messages raised together only the error panel shows. While it is up the first UI
        // camera is UICamera, and after it is dismissed it is Main Camera again.
        MessageManager.Instance.PopErrorMessage("Oops");
        MessageManager.Instance.PopAlertMessage("Internet");
        Assert.True(Play.Showing("UICamera/Messages/ErrorPanel"));
        Assert.Equal("Oops", Play.Text("UICamera/Messages/ErrorPanel/Message"));
        Assert.False(Play.Showing("UICamera/Messages/InternetPanel"));
        Assert.Equal("UICamera", UIManager.instance.uiCameras[0].name);

        Play.Do("tap UICamera/Messages/ErrorPanel/Dismiss");
        Assert.False(Play.Showing("UICamera/Messages/ErrorPanel"));
        Assert.Equal("Main Camera", UIManager.instance.uiCameras[0].name);
        MessageManager.Instance.PopTokensMessage();
        Assert.True(Play.Showing("UICamera/Messages/TokensPanel"));
        Play.Do("tap UICamera/Messages/TokensPanel/OK");
        Assert.False(Play.Showing("UICamera/Messages/TokensPanel"));
    }

    [Fact]
    public void FocusEndsAndStartsSessionsAndRecomputesTheTimer()
    {
        Play.Start(() => PlayerPrefs.SetInt("UserCredits", 100));
        // The OutOfTokens time is set after start to three days back, in the current culture's
        // DateTime text. Losing focus only ends the analytics session, without offering credits.
        PlayerPrefs.SetString("OutOfTokens", DateTime.Now.AddDays(-3).ToString());
        Play.Do("focus off");
        Assert.Contains("FlurryAndroid.onEndSession", Play.Output);
        Assert.False(Play.Showing("UICamera/Messages/CollectPanel"));
        // Only output printed after this point is searched for the new session start.
        var before = Play.Output.Length;
        // On regaining focus the timer is worked out again, and three days is well past 45
        // minutes, so the 6,500 collect panel shows.
        Play.Do("focus on", "wait 1");
        Assert.Contains("FlurryAndroid.onStartSession", Play.Output.Substring(before));
        Assert.True(Play.Showing("UICamera/Messages/CollectPanel"));
        Assert.Equal("6,500", Play.Text("UICamera/Messages/CollectPanel/Amount"));
    }

    [Fact]
    public void StartUpRegistersNotificationsAnalyticsAndBilling()
    {
        // Boot alone must register notifications, start analytics with ads on and test ads off,
        // and start billing, each printed with its placeholder key.
        Play.Boot();
        foreach (var line in new[]
        {
            "GoogleCloudMessaging.register YOUR_GCM_SENDER_ID", "GoogleCloudMessaging.checkForNotifications",
            "ELANManager.CancelAllNotifications", "FlurryAndroid.onStartSession YOUR_FLURRY_API_KEY True False",
            "GoogleIAB.init YOUR_GOOGLE_PLAY_PUBLIC_KEY"
        })
            Assert.Contains(line, Play.Output);
        // The reminder notification is scheduled with its message and a delay of 10080.
        Assert.Contains("Collect now before they disappear. 10080", Play.Output);
    }

    [Fact]
    public void TransitionClipsSwitchMusicWeatherAndGame()
    {
        Play.Start();
        var rain = Play.Find("Main Camera/Rain").GetComponent<ParticleSystem>();
        // Minigame03 is marked PENDING before the ToMinigame03 clip. By 3.1 seconds the minigame
        // music, rain and thunder are on and Minigame03 is IDLE.
        Game.Instance.ReactingGames.Find(g => g.name == "Minigame03").State = ReactingGame.GameState.PENDING;
        Game.Instance.Transition("ToMinigame03");
        Play.Do("wait 3.1");
        Assert.Contains("AudioController.PlayMusic ThemeMinigame", Play.Output);
        Assert.True(rain.isPlaying);
        Assert.Contains("AudioController.Play Thunder", Play.Output);
        Assert.Equal(ReactingGame.GameState.IDLE, Game.Instance.ReactingGames.Find(g => g.name == "Minigame03").State);

        // The way back mirrors it: the PENDING slots become IDLE, the rain stops and Minigame03
        // drops to NOT_IN_FOCUS.
        Play.Slots.State = ReactingGame.GameState.PENDING;
        Game.Instance.Transition("FromMinigame03");
        Play.Do("wait 3.1");
        Assert.False(rain.isPlaying);
        Assert.Equal(ReactingGame.GameState.IDLE, Play.Slots.State);
        Assert.Equal(ReactingGame.GameState.NOT_IN_FOCUS, Game.Instance.ReactingGames.Find(g => g.name == "Minigame03").State);
    }

    [Fact]
    public void WelcomePanelFieldsAndSpoofLoginStartTheGame()
    {
        Play.Boot();
        // Login is called directly after Play. Tapping the email field empties it, and typing
        // nothing puts the Email placeholder back.
        Play.Do("tap UICamera/Title/Play");
        MessageManager.Instance.Login();
        Assert.True(Play.Showing("UICamera/Messages/WelcomePanel"));
        var email = Play.Find("UICamera/Messages/WelcomePanel/Email").GetComponent<UITextField>();
        Play.Do("tap UICamera/Messages/WelcomePanel/Email");
        Assert.Equal("", email.Text);
        Play.Do("type ");
        Assert.Equal("Email", email.Text);
        var password = Play.Find("UICamera/Messages/WelcomePanel/Password").GetComponent<UITextField>();
        Play.Do("tap UICamera/Messages/WelcomePanel/Password", "type secret");
        Assert.Equal("secret", password.Text);
        // The password field keeps the typed text and is marked as a password field.
        Assert.True(password.password);

        // Spoof starts the game with 50 user_points in UserData, the top bar shown and the reels
        // idle.
        Play.Do("tap UICamera/Messages/WelcomePanel/Spoof");
        Assert.True(Game.Instance.IsStarted);
        Assert.Equal(50, Game.Instance.UserData["user_points"].Value<int>());
        Assert.True(Play.Showing("UICamera/TopBar"));
        Assert.Equal(ReactingGame.GameState.IDLE, Play.Slots.State);
    }

    [Fact]
    public void PauseStopsGameTimeUntilUnpause()
    {
        Play.Start();
        Play.Do("swipe Slots/Sheet -20");
        // While paused, 30 seconds of waiting leaves the spin REACTING; after Unpause the same
        // wait brings it to IDLE.
        GameManager.Pause();
        Play.Do("wait 30");
        Assert.Equal(ReactingGame.GameState.REACTING, Play.Slots.State);
        GameManager.Unpause();
        Play.Do("wait 30");
        Assert.Equal(ReactingGame.GameState.IDLE, Play.Slots.State);
    }

    [Fact]
    public void SpecialSpinResolvesThroughEntryResults()
    {
        Play.Start();
        var slots = (SlotsGame)Play.Slots;
        // The entry results, the credits text and the Return Code are checked straight after
        // starting the coroutine, before any wait. The credits read 4999, with no group separator.
        slots.StartCoroutine(slots.SpecialSpin("12"));
        Assert.Equal(12, Game.Instance.EntryResults["win_id"].Value<int>());
        Assert.Equal("4999", Play.Credits);
        Assert.Contains("Return Code = " + Game.Instance.Result, Play.Output);
        Play.Do("wait 30");
        Assert.Equal(ReactingGame.GameState.IDLE, slots.State);
        Assert.Equal(3, slots.Revealed.Count);

        // Once EntryResults holds win_id 999 on par sheet 2, Results reads 11 on all three reels.
        Game.Instance.EntryResults = JObject.Parse("{win_id: 999, parsheet_id: 2, increased_pts: 0, demo_spin: true}");
        Assert.Equal(new[] { 11, 11, 11 }, Game.Instance.Results);
    }
}
