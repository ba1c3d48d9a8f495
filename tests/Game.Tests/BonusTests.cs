using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

// Bonus eggs, ads and the reward popups: game runs of the example on hand-made saves.
public class BonusTests
{
    private const string Tank = CoreLoopTests.Tank;
    private const string Bottom = CoreLoopTests.Bottom;
    private const string Coins = "tree MainCanvas/MainScreen/TopBar/Coins/Text";
    private const string Reward = "MainCanvas/Popups/DoubleRewardPopup";

    // A run where only the given bonus egg comes, with the first egg the player hatches.
    private static GameRun Run(string bonus, string ids, string changes)
    {
        // The egg generator waits 1000 seconds, so no egg arrives on its own and only the hatches
        // the script asks for happen.
        GameRun run = new GameRun(false);
        run.SetConfig("egg_generator_generates_each", 1000);
        foreach (string name in new[] { "boost", "fish", "double" })
        {
            // A first-time delay of 0 makes that bonus egg due at once and 1000 keeps the other
            // two away; a bonus of "none" matches no name, so no bonus egg comes.
            run.SetConfig("special_" + name + "_generates_first_time", name == bonus ? 0 : 1000);
        }
        run.WriteSave(ids, changes);
        return run;
    }

    [Fact]
    public void TheFreeBoostEggReadiesTheGeneratorWhosePressStartsABoostThatSpawnsAndMergesUntilItEnds()
    {
        // A RewardedVideoCounter of 0 makes the boost egg free: its AdIcon is inactive and no
        // video is asked for, though the save counts 1 afterwards.
        using (GameRun run = Run("boost", "1,1", "{RewardedVideoCounter:0}"))
        {
            run.SetConfig("evolution_boost_fish", 3);
            run.SetConfig("evolution_boost_duration", 4);
            string content = "tree " + Bottom + "/Content";
            // The first bottom click hatches, the boost egg is tapped and the bar reads
            // EggBoostReady; the next clicks start the boost and spawn its fish, three eggs with
            // evolution_boost_fish 3, which merge into striped_minnow or blue_tetra; the bar reads
            // EggBoostActive, and EggNormal again once the 4-second boost is over.
            string output = run.Play("frames 40", "click " + Bottom, "wait 2", "tree " + Tank, "tap " + Tank + "/BonusBoost", "wait 1.5",
                content, "click " + Bottom, "frames 1", "click " + Bottom, "click " + Bottom, "frames 2", "tree " + Tank, "wait 3",
                "tree " + Tank, content, "wait 4", content);

            Assert.Contains("BonusBoost(Clone): sprite=bonus_boost\n    AdIcon (inactive)", After(output, "tree " + Tank));
            Assert.DoesNotContain("showRewardedVideo", output);
            Assert.Matches("\n  EggBoostReady(:.*)?\n", After(output, content));
            Assert.Equal(3, Count(After(output, "tree " + Tank, 1), "Egg(Clone)"));
            Assert.Matches("sprite=(striped_minnow|blue_tetra)", After(output, "tree " + Tank, 2));
            Assert.Matches("\n  EggBoostActive(:.*)?\n", After(output, content, 1));
            Assert.Matches("\n  EggNormal(:.*)?\n", After(output, content, 2));
            Assert.Equal(1, (int)run.Saved()["RewardedVideoCounter"]);
        }
    }

    [Fact]
    public void ABoostVideoClosedBeforeItsRewardRemovesTheEggGrantsNoBoostAndWarns()
    {
        using (GameRun run = Run("boost", "1,1", "{}"))
        {
            run.Env["IRONSOURCE_NO_REWARD"] = "1";
            string content = "tree " + Bottom + "/Content";
            string output = run.Play("frames 40", "click " + Bottom, "wait 2", "tap " + Tank + "/BonusBoost", "wait 1.5", "tree " + Tank, content);

            Assert.Contains("IronSource.showRewardedVideo", output);
            Assert.Contains("[Warning] BonusBoost.OnVideoFailed", output);
            Assert.DoesNotContain("BonusBoost", After(output, "tree " + Tank));
            Assert.Matches("\n  EggNormal(:.*)?\n", After(output, content));
        }
    }

    [Fact]
    public void TheSpecialEggShowsTheKindTwoAboveTheEggAndAfterAVideoAddsIt()
    {
        // Save ids 1,3 with eggs of kind 1: the special icon shows blue_tetra, kind 3, two above
        // the egg; after the video the tank holds the saved blue_tetra plus the added one.
        using (GameRun run = Run("fish", "1,3", "{}"))
        {
            string output = run.Play("frames 40", "click " + Bottom, "wait 2", "tree " + Tank, "tap " + Tank + "/BonusSpecial", "wait 1.5", "tree " + Tank);

            Assert.Contains("Icon: sprite=blue_tetra\n    AdIcon: ", After(output, "tree " + Tank));
            Assert.Contains("IronSource.showRewardedVideo", output);
            string tank = After(output, "tree " + Tank, 1);
            Assert.DoesNotContain("BonusSpecial", tank);
            Assert.Equal(2, Count(tank, "Gr: sprite=blue_tetra"));
        }
    }

    [Fact]
    public void TheSpecialEggShownAgainAfterTheEggRoseIsCappedAtTheErasLastKind()
    {
        // Egg 4 in a tank of kinds 4 and 6, with 1e6 coins to pay the mutator step that raises the
        // egg; two kinds above the raised egg would pass the era's last kind, so the icon shows
        // royal_goldfish, which the tank holds once before the video and twice after.
        using (GameRun run = Run("fish", "4,6", "{RewardedVideoCounter:0,PlayerCoins:1e6,StatTotalCoins:1e6,StageInstances:[{EggEntityId:4,MutatorValue:7,MutatorBufferSize:8}]}"))
        {
            string output = run.Play("frames 40", "click " + Bottom, "wait 2", "click " + CoreLoopTests.Mutator, "click MainCanvas/MainScreen/TopBar/MuseumButton",
                "wait 0.5", "click MainCanvas/MuseumScreen/BackButton", "wait 2", "tree " + Tank, "tap " + Tank + "/BonusSpecial", "wait 1.5", "tree " + Tank);

            Assert.Contains("Gr: sprite=golden_koi", After(output, "tree " + Tank));
            Assert.Contains("Icon: sprite=royal_goldfish", After(output, "tree " + Tank));
            Assert.Equal(2, Count(After(output, "tree " + Tank, 1), "Gr: sprite=royal_goldfish"));
        }
    }

    [Fact]
    public void TheDoubleIncomeEggShowsTheBarCountingDownWarnsAtTheEndAndHides()
    {
        // Double income lasts 5 seconds with a 2-second end warning; the bar is dumped 22 times
        // 0.2 seconds apart, then once more 2 seconds later, when it must be inactive.
        using (GameRun run = Run("double", "1,1", "{RewardedVideoCounter:0}"))
        {
            run.SetConfig("special_double_duration", 5);
            run.SetConfig("bonus_double_income_end_warning", 2);
            string bar = "tree MainCanvas/MainScreen/DoubleIncomeBar";
            string output = run.Play(new[] { "frames 40", "click " + Bottom, "wait 2", "tap " + Tank + "/BonusDoubleIncome", "wait 2.2" }
                .Concat(Enumerable.Repeat(new[] { bar, "wait 0.2" }, 22).SelectMany(x => x)).Concat(new[] { "wait 2", bar }).ToArray());

            // Group 1 is the colour a tint adds to the sprite line and group 2 the seconds digit:
            // at least one dump is tinted, tinted dumps may show only 2 or fewer seconds, and one
            // dump shows 4.
            MatchCollection shown = Regex.Matches(output, "DoubleIncomeBar: sprite=\\w+( color=\\w+)?\n  Text: \"00:00:0(\\d)\"");
            Assert.True(shown.Count > 10, output);
            Assert.Contains(shown, m => m.Groups[1].Success);
            Assert.All(shown, m => Assert.True(!m.Groups[1].Success || m.Groups[2].Value[0] <= '2', m.Value));
            Assert.Contains(shown, m => m.Groups[2].Value == "4");
            Assert.StartsWith("DoubleIncomeBar (inactive)", After(output, bar, 22));
        }
    }

    [Fact]
    public void WithoutAdsTheVideoButtonHidesOnlyFreeEggsComeAndAFailedVideoRemovesItsEgg()
    {
        // A 600-second gap opens the double-reward popup at start, capped by max_offline_hours 0.1
        // at 360 seconds; with $IRONSOURCE_NO_FILL=1 its video button is hidden and the plain
        // close pays the profit shown.
        using (GameRun run = Run("double", "1,3", "{RewardedVideoCounter:0,PlayerCoins:0,StartGameCounter:1,LastCoinsTimestamp:" + (Now - 600) + "}"))
        {
            run.Env["IRONSOURCE_NO_FILL"] = "1";
            // Special and double-income eggs are both due at once, and with no ads both first come
            // free, with inactive AdIcons.
            run.SetConfig("special_fish_generates_first_time", 0);
            run.SetConfig("special_double_generates_next_time", 0);
            run.SetConfig("max_offline_hours", 0.1);
            string output = run.Play("frames 40", "click " + Reward + "/BottomBar/VideoAdButton", "tree " + Reward, "click " + Reward + "/BottomBar/CloseButton",
                Coins, "click " + Bottom, "wait 2", "tree " + Tank, "tap " + Tank + "/BonusSpecial", "wait 1.5", "tree " + Tank,
                "tap " + Tank + "/BonusDoubleIncome", "wait 1", "click " + Bottom, "wait 2", "tree " + Tank, "tree MainCanvas/MainScreen/DoubleIncomeBar");

            Assert.Contains("VideoAdButton (inactive)", After(output, "tree " + Reward));
            Assert.DoesNotContain("IronSource.showRewardedVideo", output);
            string profit = Regex.Match(After(output, "tree " + Reward), "TextProfit: (\"[1-9][^\"]*\")").Groups[1].Value;
            Assert.NotEqual("", profit);
            Assert.Contains(profit, After(output, Coins));
            string free = After(output, "tree " + Tank);
            Assert.True(free.Contains("BonusSpecial") && free.Contains("BonusDoubleIncome") && Count(free, "AdIcon (inactive)") == 2, free);
            // Once the special egg is taken, the double-income egg shows its ad icon; tapping it
            // removes the egg without any showRewardedVideo call, the bar stays inactive and the
            // tank ends with the saved blue_tetra plus the special one.
            Assert.Matches("BonusDoubleIncome.*\n    AdIcon: ", After(output, "tree " + Tank, 1));
            string tank = After(output, "tree " + Tank, 2);
            Assert.DoesNotContain("Bonus", tank);
            Assert.Equal(2, Count(tank, "Gr: sprite=blue_tetra"));
            Assert.StartsWith("DoubleIncomeBar (inactive)", After(output, "tree MainCanvas/MainScreen/DoubleIncomeBar"));
        }
    }

    [Fact]
    public void TheNewFishPopupsVideoCloseShowsAnInterstitialThenPaysThreeSteps()
    {
        // No bonus egg is due. Merging the two tiny_guppy opens NewFishPopup, whose plain close
        // offers 200 k and video close 600 k, three times as much; the video close shows an
        // interstitial, not a rewarded video, and with PlayerCoins 0 the balance then reads
        // exactly 600 k.
        using (GameRun run = Run("none", "1,1", "{PlayerCoins:0,StatTotalCoins:1e6}"))
        {
            string popup = "MainCanvas/Popups/NewFishPopup";
            string output = run.Play("frames 40", "tap " + Tank + "/EntityFish#0", "wait 1.5", "tree " + popup + "/BottomBar",
                "click " + popup + "/BottomBar/CloseButtonVideo", "wait 2", Coins, "tree " + popup);

            Assert.Matches("CloseButton: .*\n.*\n +Text: \"200 k\"\n +CloseButtonVideo: .*\n.*\n +Text: \"600 k\"", After(output, "tree " + popup + "/BottomBar"));
            Assert.Contains("IronSource.showInterstitial", After(output, "click " + popup + "/BottomBar/CloseButtonVideo"));
            Assert.Contains("\"600 k\"", After(output, Coins));
            Assert.StartsWith("NewFishPopup (inactive)", After(output, "tree " + popup));
        }
    }

    [Fact]
    public void OfflineCoinsAreOfferedCappedTheVideoDoublesThemAndTheBufferCatchesUpWhileNothingEarnedAsksNothing()
    {
        // An hour offline with max_offline_hours 0.5 counts 1800 seconds: the popup offers 3.6 k,
        // the video doubles it to 7.2 k, and the mutator buffer, last raised an hour ago, is saved
        // at 5 from 1.
        using (GameRun run = Run("none", "1,1", "{PlayerCoins:0,StartGameCounter:1,LastCoinsTimestamp:" + (Now - 3600)
            + ",StageInstances:[{MutatorBufferSize:1,LastMutatorIncreaseTimestamp:" + (Now - 3600) + "}]}"))
        {
            run.SetConfig("max_offline_hours", 0.5);
            string output = run.Play("frames 40", "tree " + Reward, "click " + Reward + "/BottomBar/VideoAdButton", "wait 1", Coins, "tree " + Reward, "wait 5");

            Assert.Matches("^DoubleRewardPopup: (.*\n)+ +TextProfit: \"3.6 k\"(.*\n)+ +TextDoubleProfit: \"7.2 k\"", After(output, "tree " + Reward));
            Assert.Contains("IronSource.showRewardedVideo", output);
            Assert.Contains("\"7.2 k\"", After(output, Coins));
            Assert.StartsWith("DoubleRewardPopup (inactive)", After(output, "tree " + Reward, 1));
            Assert.Equal(5, (int)run.Saved()["StageInstances"][0]["MutatorBufferSize"]);

            // The save is rewritten with the same gap but no fish ids, so nothing was earned
            // offline and the popup never opens.
            run.WriteSave("", "{PlayerCoins:0,StartGameCounter:1,LastCoinsTimestamp:" + (Now - 3600) + "}");
            output = run.Play("frames 40", "tree " + Reward, "click " + Bottom, "wait 3", Coins);
            Assert.StartsWith("DoubleRewardPopup (inactive)", After(output, "tree " + Reward));
            Assert.DoesNotContain("\"0\"", After(output, Coins));
        }
    }
}
