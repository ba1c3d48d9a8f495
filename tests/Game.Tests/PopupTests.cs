/*
 * Plays the game end to end through GameRun with scripted steps such as frames, click, tap, wait,
 * tree, pause and resume, then checks the printed output, the written save and the backend's
 * dwh.jsonl lines. Save builds the starting save from a fish list, coins and JSON overrides. Shown
 * picks a popup's tree lines out of the output to tell active from inactive. VideoAdEvents reduces
 * each ad event to its action, its placement and whether its time is non-negative. Config values,
 * environment variables and the minimum version file are set on the run before Play, and the GDPR
 * test starts with no save at all.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

// Buying eras, the rate, GDPR and new-version popups, and the ads service's video_ad events, run as a player runs them.
public class PopupTests
{
    private const string Popups = "MainCanvas/Popups/";
    private const string Fish = "Game/Stages/StagePrefab/EntityContainer/EntityFish#0";
    // Enough frames for the preloader and the main scene's start, however slow the machine.
    private const string Started = "frames 40";

    // A save in era 1 with these fish and coins, GDPR accepted and rating off, changed by `extra`.
    private static void Save(GameRun run, string fish, double coins, string extra = "{}")
    {
        JObject changes = JObject.Parse(extra);
        // Both balances get the same value, and RateApp is filled in only when `extra` lacks it,
        // so a test can give its own count.
        changes["PlayerCoins"] = changes["StatTotalCoins"] = coins;
        changes["RateApp"] = changes["RateApp"] ?? -1;
        run.WriteSave(fish, changes.ToString());
    }

    // For each `tree` of this object: its name and whether it is inactive.
    private static string[] Shown(string output, string name)
    {
        // With Multiline, ^ matches at each line start, so every line that begins with the name
        // adds one entry, keeping " (inactive)" when it is present.
        return Regex.Matches(output, "^" + name + "( \\(inactive\\))?", RegexOptions.Multiline).Select(m => m.Value).ToArray();
    }

    private static string[] VideoAdEvents(GameRun run)
    {
        return run.BackendLines("dwh.jsonl").Where(e => (string)e["event_type"] == "video_ad")
            .Select(e => e["event_data"]["action"] + " " + e["event_data"]["placement"] + " " + ((double)e["event_data"]["time"] >= 0))
            .ToArray();
    }

    [Fact]
    public void BuyingTheNextEraWithEnoughCoinsMovesTheTankToIt()
    {
        using GameRun run = new GameRun();
        // Kinds 1 and 6 are known, and 100000 coins is more than the 79.6 k era price asserted
        // below.
        Save(run, "1,6", 100000);

        string output = run.Play(Started, "click MainCanvas/MainScreen/TopBar/EraButton", "tree " + Popups + "BuyEraPopup/Unlocked",
            "click " + Popups + "BuyEraPopup/Unlocked/BuyButton", "frames 2", "tree " + Popups + "NewEraPopup/BottomBar",
            "tree Game/Stages/StagePrefab/CustomBg", "tree MainCanvas/MainScreen/BottomBar/Content/EggNormal");

        Assert.Contains("Price: \"79.6 k\"", output);
        Assert.Contains("FishName: \"Coral Reef\"", output);
        Assert.Contains("Era2bg", output);
        // Only output from the CustomBg tree onward is searched, so era 1's background must be
        // gone after the purchase.
        Assert.DoesNotContain("Era1bg", output.Substring(output.IndexOf("tree Game/Stages")));
        Assert.Contains("FishIcon: sprite=clownfish", output);
    }

    [Fact]
    public void ALockedEraCountsItsDiscoveredKindsAndBuyingTintsUntilThereAreCoins()
    {
        using GameRun run = new GameRun();
        // Three kind-5 fish and only 100 coins: five of six kinds are known, and the coins are too
        // few to buy.
        Save(run, "1,5,5", 100);

        string output = run.Play(Started, "click MainCanvas/MainScreen/TopBar/EraButton", "click " + Popups + "BuyEraPopup/Locked/BuyButton",
            "tree " + Popups + "BuyEraPopup/Locked/ProgressBar", "click " + Popups + "BuyEraPopup/Close",
            "tap Game/Stages/StagePrefab/EntityContainer/EntityFish#1", "frames 2", "tree " + Popups + "BuyEraPopup",
            "click " + Popups + "BuyEraPopup/Unlocked/BuyButton", "tree " + Popups + "BuyEraPopup/Unlocked/BuyButton",
            "frames 2", "tree Game/Stages/StagePrefab/CustomBg");

        // The locked popup's progress bar reports 5 of 6 kinds, and its text is printed with a
        // colour.
        Assert.Contains("Bar 5/6", output);
        Assert.Matches("Text: \"5 / 6\" color=", output);
        // The sixth kind is discovered: the popup opens by itself, unlocked, and stays in era 1 without the coins.
        Assert.Equal(new[] { "BuyEraPopup" }, Shown(output, "BuyEraPopup"));
        // After the buy click without the coins, the unlocked button is printed with a colour
        // tint.
        Assert.Matches("BuyButton: [^\n]*color=", output);
        Assert.Contains("Era1bg", output);
    }

    [Fact]
    public void GdprAsksAtEachStartUntilAcceptedAndRateOpensTheStore()
    {
        using GameRun run = new GameRun();
        // With rate_first_entity at 2, the rate popup follows the discovery of kind 2 that the
        // first merge brings.
        run.SetConfig("rate_first_entity", 2);

        string first = run.Play(Started, "frames 2", "tree " + Popups + "GDPRPopup", "click " + Popups + "GDPRPopup/BottomBar/LaterButton",
            "tap " + Fish, "wait 1.5", "click " + Popups + "NewFishPopup/BottomBar/CloseButton",
            "click " + Popups + "RatePopup/BottomBar/RateButton", "wait 5.5");
        // Later stores GDPR as 1 and Accept as 2, while RateApp reads -1 after the rate button.
        Assert.Equal(1, (int)run.Saved()["GDPR"]);
        Assert.Equal(-1, (int)run.Saved()["RateApp"]);
        Assert.Contains("OpenURL: market://details?id=com.example.game", first);

        // The second start on the same save first shows the double reward popup, which is closed
        // before the GDPR popup is checked.
        string second = run.Play(Started, "click " + Popups + "DoubleRewardPopup/BottomBar/CloseButton",
            "tree " + Popups + "GDPRPopup", "click " + Popups + "GDPRPopup/BottomBar/AcceptButton", "wait 6");
        Assert.Equal(2, (int)run.Saved()["GDPR"]);

        // Each start shows the GDPR popup once and active, so pressing Later does not stop it from
        // asking again.
        Assert.Equal(new[] { "GDPRPopup" }, Shown(first, "GDPRPopup"));
        Assert.Equal(new[] { "GDPRPopup" }, Shown(second, "GDPRPopup"));
    }

    [Fact]
    public void RateLaterCountsUpToRateAttemptsThenRateNeverAsksAgain()
    {
        using GameRun run = new GameRun();
        // Four kind-1 fish and a RateApp count of 2.
        Save(run, "1,1,1,1", 100, "{'RateApp':2}");
        string closeNewFish = "click " + Popups + "NewFishPopup/BottomBar/CloseButton";

        // Merging the four fish discovers kind 2, makes another 2, then discovers kind 3.
        string output = run.Play(Started, "tap " + Fish, "wait 1.5", closeNewFish, "tree " + Popups + "RatePopup",
            "click " + Popups + "RatePopup/BottomBar/LaterButton", "tap " + Fish, "wait 1", "tap " + Fish, "wait 1.5", closeNewFish,
            "tree " + Popups + "RatePopup", "tree " + Popups + "NewFishPopup/BottomBar/FishName");

        // The rate popup is open after the first discovery and inactive after the second one, once
        // Later has been pressed.
        Assert.Equal(new[] { "RatePopup", "RatePopup (inactive)" }, Shown(output, "RatePopup"));
        Assert.Contains("FB.LogAppEvent RATING_LATER 1", output);
        // Upper-casing the output makes the check independent of how the UI cases the name.
        Assert.Contains("FISHNAME: \"BLUE TETRA\"", output.ToUpperInvariant());
    }

    [Fact]
    public void ANewerMinimumVersionOpensNewVersionPopupAndStopsTheModel()
    {
        using GameRun run = new GameRun();
        // A minimum of 1.0.1 is above the client's 1.0.0.
        File.WriteAllText(Path.Combine(run.BackendDir, "min_version_android.txt"), "1.0.1");
        Save(run, "6,6", 100000);

        string output = run.Play(Started, "wait 2", "tree " + Popups + "NewVersionPopup", "tree MainCanvas/MainScreen/TopBar/Coins/Text",
            "click " + Popups + "NewVersionPopup/BottomBar/UpdateButton", "wait 2", "tree MainCanvas/MainScreen/TopBar/Coins/Text");

        Assert.Equal(new[] { "NewVersionPopup" }, Shown(output, "NewVersionPopup"));
        Assert.Contains("OpenURL: market://details?id=com.example.game", output);
        // The coin text is read twice, two seconds apart; equal readings show that the model
        // stopped changing the balance.
        string[] coins = Regex.Matches(output, "^Text: .*$", RegexOptions.Multiline).Select(m => m.Value).ToArray();
        Assert.Equal(2, coins.Length);
        Assert.Equal(coins[0], coins[1]);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("1.0.0")]
    [InlineData("1.1")]
    public void NoFileAnEqualVersionOrAnotherFormLetsTheGameRun(string minVersion)
    {
        using GameRun run = new GameRun();
        // null writes no file, "1.0.0" equals the client's version, and "1.1" has a different
        // number of parts; in each case the popup stays inactive.
        if (minVersion != null)
        {
            File.WriteAllText(Path.Combine(run.BackendDir, "min_version_android.txt"), minVersion);
        }
        Save(run, "6,6", 100000);

        string output = run.Play(Started, "wait 2", "tree " + Popups + "NewVersionPopup");

        Assert.Equal(new[] { "NewVersionPopup (inactive)" }, Shown(output, "NewVersionPopup"));
    }

    [Fact]
    public void AdsServiceReachesTheSdkAndSendsVideoAdEventsForEachShow()
    {
        using GameRun run = new GameRun();
        // A last-coins time one hour before now, after three earlier starts, gives the start a
        // DoubleRewardPopup to click.
        Save(run, "1,1", 100, "{'StartGameCounter':3,'LastCoinsTimestamp':" + (GameRun.Now - 3600) + "}");

        string output = run.Play(Started, "click " + Popups + "DoubleRewardPopup/BottomBar/VideoAdButton", "frames 5", "tap " + Fish,
            "wait 1.5", "click " + Popups + "NewFishPopup/BottomBar/CloseButtonVideo", "frames 5", "pause", "resume", "wait 2.5");

        // The banner is hidden and then loaded again at the bottom, and pause and resume reach the
        // SDK as onApplicationPause True and False.
        Assert.Matches("IronSource.hideBanner\nIronSource.loadBanner BANNER BOTTOM\n", output);
        Assert.Contains("IronSource.onApplicationPause True\n", output);
        Assert.Contains("IronSource.onApplicationPause False\n", output);
        // Each show sends a request and then a finished event: first the rewarded double reward,
        // then the interstitial from the new fish popup's video close button.
        Assert.Equal(new[] { "request doubleReward True", "finished doubleReward True",
            "request doubleRewardInterstitial True", "finished doubleRewardInterstitial True" }, VideoAdEvents(run));
    }

    [Fact]
    public void ARewardedShowWithNoAdSendsRequestThenFailed()
    {
        using GameRun run = new GameRun();
        run.Env["IRONSOURCE_NO_FILL"] = "1";
        // Eggs and the special fish and double income bonuses come at the first chance, while the
        // boost's first time of 1000 keeps that bonus out of this short run.
        run.SetConfig("egg_generator_generates_each", 1);
        run.SetConfig("special_fish_generates_first_time", 1);
        run.SetConfig("special_double_generates_first_time", 1);
        run.SetConfig("special_boost_generates_first_time", 1000);
        Save(run, "1,1,3", 100, "{'RewardedVideoCounter':0}");
        string container = "Game/Stages/StagePrefab/EntityContainer/";

        // The free eggs show when the tank is shown again; the free double income uses up the free video.
        string output = run.Play(Started, "wait 2.5", "click MainCanvas/MainScreen/TopBar/MuseumButton", "click MainCanvas/MuseumScreen/BackButton",
            "wait 1.5", "tap " + container + "BonusDoubleIncome", "wait 2.5", "tap " + container + "BonusSpecial", "wait 2.5");

        // Every tapped or clicked object was found.
        Assert.DoesNotContain("no object", output);
        // Only the special fish show asks for an ad, and with no fill it ends as failed.
        Assert.Equal(new[] { "request special_fish True", "failed special_fish True" }, VideoAdEvents(run));
    }
}
