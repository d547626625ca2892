/*
 * Each fact boots the game in memory through Play, drives it with host commands or direct calls,
 * and checks one rule: tier odds, bet limits, reel chains, symbol choice, payouts, free credits,
 * countdown text, the rating prompt, idle variety, bet dials and user info. Play.Boot resets the
 * engine and the console writers, and its prefs callback runs before the host boots, so each test
 * sets up saved state first. Tests run one at a time because they share the engine, the console
 * and static game instances.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void OddsSheetIsLoadedAndEachTierComesUpAtItsShare()
    {
        Play.Boot();
        var sheet = OddsEngine.Instance.OddsSheet;
        Assert.Equal(5000, (int)sheet.Element("startcreds"));

        const int draws = 200000;
        // GetResult indexes this array directly, so any tier outside 0 to 11 would throw here.
        var counts = new int[12];
        for (var i = 0; i < draws; i++)
            counts[OddsEngine.Instance.GetResult()]++;
        for (var tier = 0; tier < 12; tier++)
        {
            var share = (double)sheet.Element("tier" + tier).Element("percent") / 100;
            // The allowed band is five binomial standard deviations. For example, a 10% tier over
            // 200000 draws gives sqrt(0.09/200000) ≈ 0.00067, times 5 ≈ 0.0034, so its measured
            // share must fall between 0.0966 and 0.1034.
            var spread = 5 * Math.Sqrt(share * (1 - share) / draws);
            Assert.InRange((double)counts[tier] / draws, share - spread, share + spread);
        }
    }

    [Fact]
    public void BetLimitFollowsCreditsAndLowersTheBet()
    {
        Play.Start();
        Game.Instance.CurrentBet = 4;
        // Each pair is credits and the expected limit: 1500 or more allows 4, 1000 to 1499 allows
        // 3, 500 to 999 allows 2, and below 500 allows 1. The credits go downward, so the current
        // bet is pulled down with the limit at each step.
        foreach (var step in new[] { (1500, 4), (1499, 3), (1000, 3), (999, 2), (500, 2), (499, 1), (0, 1) })
        {
            PlayerPrefs.SetInt("UserCredits", step.Item1);
            Game.Instance.ManageBetLimit();
            Assert.Equal(step.Item2, Game.Instance.MaxBet);
            Assert.Equal(step.Item2, Game.Instance.CurrentBet);
        }
        Assert.Equal("250", Play.Text("Slots/Bet/Display/Text"));

        // Raising the credits raises only the limit. The bet stays at 1, so ManageBetLimit lowers
        // a bet but never raises it.
        PlayerPrefs.SetInt("UserCredits", 5000);
        Game.Instance.ManageBetLimit();
        Assert.Equal(4, Game.Instance.MaxBet);
        Assert.Equal(1, Game.Instance.CurrentBet);
    }

    [Fact]
    public void ChainBreaksOnAMismatchUnlessAWildStandsBetween()
    {
        Play.Start();
        // One real spin is played first. The cases below then rerun StopReels on a game that has
        // already spun.
        Play.Do("swipe Slots/Sheet -20", "wait 30");
        var slots = (SlotsGame)Play.Slots;
        // Symbol 0 is a wild. {3,0,3} still chains through it, while {3,0,5} and {3,4,3} break on
        // the mismatch.
        foreach (var spin in new[]
        {
            (new[] { 3, 3, 3 }, true), (new[] { 3, 0, 3 }, true), (new[] { 0, 5, 5 }, true), (new[] { 7, 7, 0 }, true),
            (new[] { 3, 4, 3 }, false), (new[] { 3, 0, 5 }, false), (new[] { 6, 6, 9 }, false)
        })
        {
            // The results, tier and reveal state are cleared so that the three reveals counted
            // below come only from this spin.
            Game.Instance.Results = spin.Item1;
            Game.Instance.Result = 0;
            Game.Instance.RevealedCount = 0;
            slots.Revealed.Clear();
            slots.StartCoroutine(slots.StopReels());
            Play.Do("wait 10");
            Assert.Equal(3, Game.Instance.RevealedCount);
            Assert.Equal(spin.Item2, Game.Instance.IsChain);
        }
    }

    [Fact]
    public void WinsShowTheirSymbolOrAWildAndLossesNeverThreeAlike()
    {
        Play.Boot();
        int wins = 0, losses = 0;
        for (var i = 0; i < 3000; i++)
        {
            Game.Instance.ChooseSymbolsSlots();
            var symbols = Game.Instance.Results;
            if (Game.Instance.Result > 0)
            {
                wins++;
                // On a win there is at most one wild, and every other symbol equals the tier
                // number in Result.
                Assert.True(symbols.Count(s => s == 0) <= 1);
                Assert.All(symbols.Where(s => s != 0), s => Assert.Equal(Game.Instance.Result, s));
            }
            else
            {
                losses++;
                Assert.False(symbols[0] == symbols[1] && symbols[1] == symbols[2]);
                // A loss never shows three alike and never shows symbol 1.
                Assert.DoesNotContain(1, symbols);
            }
        }
        // 3000 rounds are enough for both branches to be exercised.
        Assert.True(wins > 0 && losses > 0);
    }

    [Fact]
    public void CountLandsExactlyOnThePayout()
    {
        Play.Start();
        var counter = Play.Find("Slots/PointsCounter").GetComponent<PointCounter>();
        for (var tier = 1; tier <= 11; tier++)
            for (var bet = 1; bet <= 4; bet++)
            {
                var credits = PlayerPrefs.GetInt("UserCredits");
                Game.Instance.Result = tier;
                Game.Instance.CurrentBet = (byte)bet;
                counter.React();
                // The counter is still animating while Interuptions is above zero. One further
                // frame lets the final text settle.
                while (Play.Slots.Interuptions > 0)
                    Play.Do("wait 1");
                Play.Do("wait 1");
                // Boot set the invariant culture, so N0 groups with commas, for example 11500
                // gives "11,500".
                Assert.Equal(Play.Payout(tier, bet).ToString("N0"), Play.Text("Slots/PointsCounter"));
                Assert.Equal(credits + Play.Payout(tier, bet), PlayerPrefs.GetInt("UserCredits"));
            }
    }

    [Fact]
    public void FreeCreditSourcesAddUpAndOneCollectionPaysThemAll()
    {
        // 100 credits, an out-of-tokens mark two days old and a last play eight days ago together
        // make the offer 11,500.
        Play.Start(() =>
        {
            PlayerPrefs.SetInt("UserCredits", 100);
            PlayerPrefs.SetString("OutOfTokens", DateTime.Now.AddDays(-2).ToString());
            PlayerPrefs.SetString("LastPlay", Play.LongAgo(8 * 24 * 60));
        });
        Assert.Equal("11,500", Play.Text("UICamera/Messages/CollectPanel/Amount"));
        Play.Do("video");
        Assert.Equal(14500, Game.Instance.GetFreeCreditAmount());

        Play.Do("tap UICamera/Messages/CollectPanel/Collect", "wait 15");
        // One collection pays the whole 14500 after the video, so 100 + 14500 = 14600, and the
        // free amount drops to 0.
        Assert.Equal(14600, PlayerPrefs.GetInt("UserCredits"));
        Assert.Equal(0, Game.Instance.GetFreeCreditAmount());
    }

    [Fact]
    public void CountDownShowsMinutesAndTwoDigitSeconds()
    {
        foreach (var timer in new[] { (2000, "11:40"), (2695, "0:05") })
        {
            // Booting early in a second keeps the second from rolling over before the text is
            // read, which would shift the countdown by one.
            while (DateTime.Now.Millisecond > 500)
                Thread.Sleep(20);
            Play.Boot(() =>
            {
                // A zero timeScale freezes the countdown at the value it shows first after boot.
                Time.timeScale = 0f;
                PlayerPrefs.SetInt("UserCredits", 100);
                PlayerPrefs.SetString("OutOfTokens", DateTime.Now.AddSeconds(-timer.Item1).ToString());
            });
            Assert.Equal(timer.Item2, Play.Text("UICamera/Messages/TokensPanel/Countdown"));
        }
    }

    [Fact]
    public void RatingWaitsTenMinutesAndCountsDeclines()
    {
        // Nine minutes is under the ten-minute wait, so no prompt appears.
        Play.Start(() => PlayerPrefs.SetString("LastRate", Play.LongAgo(9)));
        Play.Do("swipe Slots/Sheet -20", "wait 20");
        Assert.False(Play.Showing("UICamera/Rating"));

        Play.Start(() =>
        {
            PlayerPrefs.SetString("LastRate", Play.LongAgo(11));
            // A saved Rated key suppresses the prompt even after the wait.
            PlayerPrefs.SetInt("Rated", 1);
        });
        Play.Do("swipe Slots/Sheet -20", "wait 20");
        Assert.False(Play.Showing("UICamera/Rating"));

        foreach (var counter in new[] { 0, 2 })
        {
            Play.Start(() =>
            {
                PlayerPrefs.SetString("LastRate", Play.LongAgo(11));
                if (counter > 0) PlayerPrefs.SetInt("RatingCounter", counter);
            });
            // A high star rating followed by a decline closes the prompt. With no prior counter,
            // this stores RatingCounter 1 without Rated. With a counter of 2, Rated is set.
            Play.Do("swipe Slots/Sheet -20", "wait 20", "tap UICamera/Rating/Stars/Star4", "tap UICamera/Rating/High/NoThanks", "wait 1");
            Assert.False(Play.Showing("UICamera/Rating"));
            Assert.Equal(counter > 0, PlayerPrefs.HasKey("Rated"));
            if (counter > 0) continue;
            Assert.Equal(1, PlayerPrefs.GetInt("RatingCounter"));
            Play.Do("swipe Slots/Sheet -20", "wait 20");
            Assert.False(Play.Showing("UICamera/Rating"));
        }
    }

    [Fact]
    public void TikiPlaysEveryVariantOfAnIdle()
    {
        Play.Start();
        var animation = Tiki.Instance.animation;
        // Single throws if both idles or neither idle is playing, so each of the 40 draws must
        // start exactly one of them.
        var seen = Enumerable.Range(0, 40).Select(_ =>
        {
            Tiki.Instance.ChooseIdle();
            return new[] { "IdleGood1", "IdleGood2" }.Single(animation.IsPlaying);
        }).Distinct();
        Assert.Equal(2, seen.Count());
    }

    [Fact]
    public void BetDialsTakeEachLevelsPose()
    {
        Play.Start();
        var dials = Enumerable.Range(1, 4).Select(i => Play.Find("Slots/Bet/Display/Dial" + i).transform).ToArray();
        // Each pose gives the button to tap and the expected X angles of the third and fourth
        // dials, applied in order starting from the opening bet.
        foreach (var pose in new[] { ("Increase", 0f, 36f), ("Increase", 180f, 36f), ("Decrease", 0f, 36f), ("Decrease", 180f, 0f) })
        {
            Play.Do("tap Slots/Bet/" + pose.Item1);
            Assert.Equal(Quaternion.Euler(pose.Item2, 0, 0), dials[2].localRotation);
            Assert.Equal(Quaternion.Euler(pose.Item3, 0, 0), dials[3].localRotation);
        }
    }

    [Fact]
    public void UserInfoIsTakenOnlyOnSuccess()
    {
        Play.Boot();
        Play.Do("tap UICamera/Title/Play");
        var receiver = Play.Find("ShellMessageReceiver");
        // With success false, the game must not start and must not keep the user data.
        receiver.SendMessage("HandleUserInfo", "{\"data\": {\"user_points\": 50}, \"success\": false}");
        Assert.False(Game.Instance.IsStarted);
        Assert.Null(Game.Instance.UserData);
    }
}
