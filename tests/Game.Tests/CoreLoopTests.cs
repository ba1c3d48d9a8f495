/*
 * Each test writes config values and a save through GameRun, plays a script of commands, then
 * checks the printed output and the save JSON that Saved reads back; several tests play again in
 * the same run on an edited save. Positions turns the printed pos lines of a path into arrays of
 * numbers, and Num turns matched digits of a coin text into a number. Tank, Bottom and Mutator are
 * internal so BonusTests can address the same scene paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

// The core loop run as a user runs it: the example on a script, its output and save read.
public class CoreLoopTests
{
    internal const string Tank = "Game/Stages/StagePrefab/EntityContainer";
    internal const string Bottom = "MainCanvas/MainScreen/BottomBar";
    internal const string Mutator = Bottom + "/MutatorBar";
    private const string TankTree = "tree " + Tank, Coins = "tree MainCanvas/MainScreen/TopBar/Coins/Text";

    [Fact]
    public void FirstStartFillsTheBarWritesTheSaveAndALaterStartLoadsIt()
    {
        using (GameRun run = new GameRun(false))
        {
            // Twenty pos lines sample the preloader bar while it loads; the run starts with 3 fish
            // and 250 k gold, and no egg comes for 1000 seconds.
            const string Fg = "Preloader/ProgressBarBg/ProgressBarFg";
            run.SetConfig("start_fish_count", 3);
            run.SetConfig("start_gold_count", 250000);
            run.SetConfig("egg_generator_generates_each", 1000);
            List<string> script = Enumerable.Repeat("pos " + Fg, 20).ToList();
            script.AddRange(new[] { "frames 20", "wait 1", "tree Game/Stages", Coins,
                "pos " + Tank + "/EntityFish#0", "pos " + Tank + "/EntityFish#1", "wait 2",
                "pos " + Tank + "/EntityFish#0", "pos " + Tank + "/EntityFish#1" });
            string output = run.Play(script.ToArray());

            // The third number of each sampled position must start at 0, never fall, and end at
            // 360 or more.
            List<double> bar = Positions(output, Fg).Select(p => p[2]).ToList();
            Assert.Equal(0, bar[0]);
            Assert.True(bar.Zip(bar.Skip(1), (a, b) => b >= a).All(up => up) && bar.Last() >= 360, string.Join(" ", bar));
            Assert.Equal(3, Count(After(output, "tree Game/Stages"), "Gr: sprite=tiny_guppy"));
            Assert.Contains("Text: \"250 k\"", output);
            // Rows 0 and 1 are fish #0 before and after the 2-second wait, rows 2 and 3 fish #1;
            // either fish's first coordinate must change.
            List<double[]> fish = Positions(output, Tank + "/EntityFish#0").Concat(Positions(output, Tank + "/EntityFish#1")).ToList();
            Assert.True(fish[0][0] != fish[1][0] || fish[2][0] != fish[3][0], "the fish did not swim");
            JObject save = run.Saved();
            Assert.Equal("[1,1,1]", save["StageInstances"][0]["EntityIds"].ToString(Newtonsoft.Json.Formatting.None));
            // Up to 100 coins may be earned during the run on top of the 250 000 start.
            Assert.InRange((double)save["PlayerCoins"], 250000, 250100);
            Assert.Equal(1, (int)save["UseNewCharacterDefinition"]);

            // The second play loads an edited save: two kind-2 fish show as striped_minnow, the
            // balance reads 777 k and StartGameCounter reaches 2.
            save["PlayerCoins"] = 777000;
            save["StageInstances"][0]["EntityIds"] = new JArray(2, 2);
            File.WriteAllText(run.SavePath, save.ToString());
            output = run.Play("frames 40", "tree Game/Stages", Coins);
            Assert.Equal(2, Count(output, "Gr: sprite=striped_minnow"));
            Assert.DoesNotContain("tiny_guppy", output);
            Assert.Contains("Text: \"777 k\"", output);
            Assert.Equal(2, (int)run.Saved()["StartGameCounter"]);
        }
    }

    [Fact]
    public void AnOldSaveIsMigratedRaisedToTheStartGoldAndKeptAsOld()
    {
        using (GameRun run = new GameRun(false))
        {
            // A save.dat in the old format, with underscored keys, coins wrapped in NativeValue
            // and era 2, is migrated: the file is renamed with .old, the player id carries over,
            // coins rise from 40 to 100 while StatTotalCoins keeps 40, and EggEntityId becomes 7.
            string old = Path.Combine(run.SaveDir, "save.dat");
            File.WriteAllText(old, "{\"_PlayerId\":\"old-player\",\"_PlayerLevel\":3,\"_PlayerCoins\":{\"NativeValue\":40.0},"
                + "\"_EntityIds\":[7,7,8],\"_LastCoinsTimestamp\":" + Now.ToString(CultureInfo.InvariantCulture) + ",\"_Era\":2}");
            string output = run.Play("frames 40", "tree Game/Stages");

            Assert.Contains("Era2bg", output);
            Assert.Equal(2, Count(output, "sprite=clownfish"));
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(old + ".old"));
            JObject save = run.Saved();
            Assert.Equal("old-player", (string)save["PlayerId"]);
            Assert.Equal(100, (double)save["PlayerCoins"]);
            Assert.Equal(40, (double)save["StatTotalCoins"]);
            Assert.Equal(7, (int)save["StageInstances"][0]["EggEntityId"]);
        }
    }

    [Fact]
    public void TheGeneratorHatchesAnEggWithBubblesThenWaitsItsCooldown()
    {
        using (GameRun run = new GameRun(false))
        {
            // With a 2.5-second cooldown, the second of two clicks at 0 s is ignored, so one egg
            // appears and by 1.3 s hatches a third tiny_guppy with bubbles; the click at 1.3 s
            // falls inside the cooldown and the one at 2.8 s hatches a fourth.
            run.SetConfig("generator_generates_each", 2.5);
            run.SetConfig("egg_generator_generates_each", 1000);
            run.WriteSave("1,1");
            string output = run.Play("frames 40", "click " + Bottom, "click " + Bottom, TankTree, "wait 1.3", TankTree,
                "click " + Bottom, "wait 1.5", "click " + Bottom, "wait 1.3", TankTree);

            Assert.Equal(1, Count(After(output, TankTree), "Egg(Clone)"));
            string hatched = After(output, TankTree, 1);
            Assert.Equal(3, Count(hatched, "sprite=tiny_guppy"));
            Assert.Contains("ExplosionSpine", hatched);
            Assert.Equal(4, Count(After(output, TankTree, 2), "sprite=tiny_guppy"));
        }
    }

    [Fact]
    public void AMergeMakesTheNextKindLevelsUpAndTheNewFishPopupPaysItsReward()
    {
        using (GameRun run = new GameRun(false))
        {
            // PlayerXp 9 lets the merge's xp reach the next level, saved as level 2 with xp 0; the
            // two tiny_guppy become one striped_minnow, whose popup's plain close pays 20 k while
            // a coin flies on the canvas.
            run.WriteSave("1,1", "{PlayerXp:9,StatTotalCoins:100000}");
            string popup = "MainCanvas/Popups/NewFishPopup";
            string output = run.Play("frames 40", "tap " + Tank + "/EntityFish#0", "wait 1.5", TankTree, "tree " + popup,
                "click " + popup + "/BottomBar/CloseButton", "frames 1", "tree MainCanvas", "wait 4.5");

            string tank = After(output, TankTree);
            Assert.DoesNotContain("tiny_guppy", tank);
            Assert.Equal(1, Count(tank, "sprite=striped_minnow"));
            string shown = After(output, "tree " + popup);
            Assert.Matches("^NewFishPopup[^(\n]*\n", shown);
            Assert.Contains("FishName: \"Striped Minnow\"", shown);
            Assert.Contains("Text: \"20 k\"", shown);
            string canvas = After(output, "tree MainCanvas");
            Assert.Contains("NewFishPopup (inactive)", canvas);
            Assert.Contains("Coin(Clone)", canvas);
            JObject save = run.Saved();
            Assert.Equal(2, (int)save["PlayerLevel"]);
            Assert.Equal(0, (int)save["PlayerXp"]);
            Assert.True((double)save["PlayerCoins"] > 20000, save.ToString());
        }
    }

    [Fact]
    public void TappingAFishWithoutATwinEarnsAStepShareAndACoinFlies()
    {
        using (GameRun run = new GameRun(false))
        {
            // Fish of kinds 1 and 2 have no twin to merge with, so the tap pays a +50 coin and
            // keeps both fish; the balance rises 50 to 60 because idle income runs meanwhile.
            run.SetConfig("fish_taps_to_next_mutator_step", 4);
            run.WriteSave("1,2", "{PlayerCoins:0,StatTotalCoins:1000}");
            string output = run.Play("frames 40", Coins, "tap " + Tank + "/EntityFish#0", "tree MainCanvas", Coins, TankTree);

            Assert.Matches("Coin\\(Clone\\).*\n +Text: \"\\+50\"", After(output, "tree MainCanvas"));
            double before = Num(Regex.Match(After(output, Coins), "\\d+").Value), after = Num(Regex.Match(After(output, Coins, 1), "\\d+").Value);
            Assert.InRange(after - before, 50, 60);
            Assert.Equal(2, Count(After(output, TankTree), "EntityFish(Clone)"));
        }
    }

    [Fact]
    public void IdlePlayEarnsBringsEggsShowsCoinTextsRefillsTheMutatorAndSaves()
    {
        using (GameRun run = new GameRun(false))
        {
            // Eggs come every 2 seconds on a tank of two sparrows with egg 37: the balance changes
            // between the 1.1-second dumps, sparrows and eggs reach four or more, coin texts show
            // "5 T", and the buffer saved from 2 is 5.
            run.SetConfig("egg_generator_generates_each", 2);
            run.SetConfig("max_offline_hours", 0.002);
            run.WriteSave("37,37", "{StageInstances:[{Id:7,EggEntityId:37,MutatorBufferSize:2}]}");
            string output = run.Play("frames 40", "wait 1.1", Coins, "wait 1.1", Coins, "wait 3.5", TankTree, "wait 2.5", TankTree);

            Assert.NotEqual(After(output, Coins), After(output, Coins, 1));
            string tank = After(output, TankTree);
            Assert.True(Count(tank, "sprite=sparrow") + Count(tank, "Egg(Clone)") >= 4, tank);
            Assert.True(Count(tank, "EntityCoinsText(Clone)") >= 2, tank);
            Assert.Contains("Text: \"<color=#FFFFFF>5 T</color>\"", After(output, TankTree) + After(output, TankTree, 1));
            JObject save = run.Saved();
            Assert.Equal(5, (int)save["StageInstances"][0]["MutatorBufferSize"]);
            Assert.True(save["StageInstances"][0]["EntityIds"].Count() >= 3, save.ToString());
        }
    }

    [Fact]
    public void TheMutatorsLastStepRaisesTheEggAndWithoutCoinsItTintsAndWarns()
    {
        using (GameRun run = new GameRun(false))
        {
            // Mutator at 4 with 1000 coins: one click takes its last step, the bar resets to 0/6
            // and no tiny_guppy remains in the tank.
            run.WriteSave("1,1,1,2,3", "{PlayerCoins:1000,StatTotalCoins:1000,StageInstances:[{MutatorValue:4}]}");
            string output = run.Play("frames 40", "click " + Mutator, "frames 2", "tree " + Bottom, "wait 1.5", TankTree);

            string bar = After(output, "tree " + Bottom);
            Assert.Contains("FishIcon: sprite=striped_minnow", bar);
            Assert.Contains("Bar 0/6", bar);
            Assert.Contains("EntityIcon: sprite=blue_tetra", bar);
            string tank = After(output, TankTree);
            Assert.DoesNotContain("tiny_guppy", tank);
            Assert.Equal(3, Count(tank, "sprite=striped_minnow"));
            Assert.Equal(1, Count(tank, "sprite=blue_tetra"));

            // With 0 coins and MutatorValue 1 the click does not pay: the bar stays at 1/5, the
            // entity icon takes a tint and a notice shows the 200-coin price.
            run.WriteSave("1", "{PlayerCoins:0,StatTotalCoins:1000,StageInstances:[{MutatorValue:1}]}");
            output = run.Play("frames 40", "click " + Mutator, "frames 3", "tree " + Mutator);
            bar = After(output, "tree " + Mutator);
            Assert.Contains("Bar 1/5", bar);
            Assert.Matches("EntityIcon: sprite=striped_minnow color=FF", bar);
            Assert.Matches("MutatorNotEnoughCoins\\(Clone\\)(.*\n)+ +Text: \"200\"", bar);
        }
    }

    [Fact]
    public void NoFrameRunsWhilePausedAndOnlyAPauseLongerThanTheRestartTimeReloadsMainEarningThePausedTime()
    {
        using (GameRun run = new GameRun(false))
        {
            // The 0.2-second pause must not reload Main and the 4-second one must. No frame runs
            // while paused, so the coin text is the same before and after the 4-second wait;
            // SESSION_TWO is logged once, after that pause, and the double-reward popup pays 12 to
            // 24 coins for the paused time.
            run.SetConfig("background_restart_time", 0.0003);
            run.SetConfig("egg_generator_generates_each", 1000);
            run.WriteSave("1,1");
            string popup = "MainCanvas/Popups/DoubleRewardPopup";
            string output = run.Play("frames 40", "click " + Bottom, "wait 1.2", "pause", "wait 0.2", "resume", "frames 2", TankTree,
                "pause", Coins, "wait 4", Coins, "resume", "frames 40", "tree " + popup, "click " + popup + "/BottomBar/CloseButton", "frames 2", Coins, TankTree);

            Assert.Equal(3, Count(After(output, TankTree), "sprite=tiny_guppy"));
            Assert.Equal(After(output, Coins), After(output, Coins, 1));
            Assert.Equal(1, Count(output, "FB.LogAppEvent SESSION_TWO"));
            Assert.True(output.IndexOf("SESSION_TWO") > output.LastIndexOf("> pause"), output);
            Assert.Matches("^DoubleRewardPopup:", After(output, "tree " + popup));
            double paused = Num(Regex.Match(After(output, Coins), "\\d+").Value), collected = Num(Regex.Match(After(output, Coins, 2), "\\d+").Value);
            Assert.InRange(collected - paused, 12, 24);
            // After the reload the tank shows as many tiny_guppy as the save lists.
            Assert.Equal(run.Saved()["StageInstances"][0]["EntityIds"].Count(), Count(After(output, TankTree, 1), "sprite=tiny_guppy"));
        }
    }

    [Fact]
    public void TheSceneryFollowsTiltEventBackgroundsDriftAndTheCameraPansWithinClamps()
    {
        using (GameRun run = new GameRun(false))
        {
            // The save adds an active event stage, type 1 with two kind-1 fish, beside the default
            // stage.
            run.WriteSave("1,1", "{ActiveEvent:1,EventInstances:[{_Id:1,_Start:" + Now + ",_End:" + (Now + 86400)
                + ",_DefaultStageEntityIdAtEventStart:1,_LatestEntityDiscovered:1}],StageInstances:[{},{Id:1,Type:1,EggEntityId:1,MutatorBufferSize:5,EntityIds:[1,1]}]}");
            string bg = "Game/Stages/StagePrefab#0/CustomBg/Era1bg/";
            string sprite = "Game/Stages/StagePrefab#1/SpriteBg";
            string output = run.Play("frames 40", "tilt 0.3 0.1 0", "wait 1", "pos " + bg + "Front", "pos " + bg + "Back", "tilt 5 -5 0", "wait 1",
                "pos " + bg + "Front", "pos " + bg + "Back", "pos " + bg + "Particles", "key RightArrow down", "wait 2", "pos Camera",
                "key RightArrow up", "key LeftArrow down", "wait 3", "pos Camera", "key LeftArrow up",
                "click MainCanvas/MainScreen/TopBar/EventButton", "frames 2", "pos " + sprite, "wait 3", "pos " + sprite);

            // Tilt 0.3, 0.1 moves the front layer to x between 0.2 and 0.31 within a second, and
            // the back layer 0.3 times as far; tilt 5, -5 clamps front at (0.5, -0.3), back at
            // (0.15, -0.09) and particles at (0.3, -0.2).
            double front = Positions(output, bg + "Front")[0][0];
            Assert.InRange(front, 0.2, 0.31);
            Assert.Equal(front * 0.3, Positions(output, bg + "Back")[0][0], 2);
            Assert.Equal(new[] { 0.5, -0.3 }, Positions(output, bg + "Front")[1].Take(2));
            Assert.Equal(new[] { 0.15, -0.09 }, Positions(output, bg + "Back")[1].Take(2));
            Assert.Equal(new[] { 0.3, -0.2 }, Positions(output, bg + "Particles")[0].Take(2));
            // Holding RightArrow 2 seconds pans the camera to x 2 to 2.25 and holding LeftArrow 3
            // seconds to -2.25 to -2, where the clamp stops it; the event stage's sprite
            // background drifts to larger x over 3 seconds.
            List<double[]> camera = Positions(output, "Camera");
            Assert.InRange(camera[0][0], 2, 2.25);
            Assert.InRange(camera[1][0], -2.25, -2);
            Assert.True(Positions(output, sprite)[1][0] > Positions(output, sprite)[0][0], output);
        }
    }
}
