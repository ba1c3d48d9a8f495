/*
 * Most tests write a save with Save from a main stage, an optional event stage and an optional
 * played event, shift the clock with InEvent1 into event 1's window, run a script and read each
 * command's printed tree. Kinds and EventKinds keep the table order, so [0] and Last() are the
 * first and last rows of an era or of event 1. A test may call Save and Play again on the same
 * GameRun, which starts a second run from the new save in the same directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static GameRun;

// Game runs of the timed event, the museum, the tutorial and the settings, each from a save written here.
public class EventMuseumTests
{
    /// <summary>
    /// Every script opens with forty frames before its first real command.
    /// </summary>
    private const string Start = "frames 40";
    private const string Pop = "MainCanvas/Popups/";
    private const string Top = "MainCanvas/MainScreen/TopBar/";

    private static List<JToken> Kinds(int era)
    {
        return Data("IDLE_MERGE_GAME_CHARACTER_NEW").Where(k => (int)k["era"] == era).ToList();
    }

    private static List<JToken> EventKinds => Data("EventCharacters").Where(k => (int)k["event_id"] == 1).ToList();

    // The clock shift that puts the game a day into event 1's window.
    private static double InEvent1() => EventStart(1) + 86400 - Now;

    /// <summary>
    /// These tests write type 0 for the main stage and 1 for an event stage; ids become the fish
    /// and egg goes to EggEntityId.
    /// </summary>
    private static JObject Stage(int type, int id, int egg, params int[] ids)
    {
        return new JObject { ["Id"] = id, ["Type"] = type, ["EggEntityId"] = egg, ["EntityIds"] = new JArray(ids), ["MutatorBufferSize"] = 5 };
    }

    /// <summary>
    /// Bounds are seconds from the shifted now: start -60 and end 3 * 86400 open the window a
    /// minute ago and close it three days ahead.
    /// </summary>
    private static JObject Event1(double offset, double start, double end, int latest)
    {
        return new JObject { ["_Id"] = 1, ["_Start"] = Now + offset + start, ["_End"] = Now + offset + end, ["_DefaultStageEntityIdAtEventStart"] = 1, ["_LatestEntityDiscovered"] = latest };
    }

    private static void Save(GameRun run, double offset, int merges, JObject stage, JObject eventStage = null, JObject played = null)
    {
        // WriteSave stamps LastMutatorIncreaseTimestamp only on the first stage, so the event
        // stage gets it here on the shifted clock.
        if (eventStage != null)
        {
            eventStage["LastMutatorIncreaseTimestamp"] = Now + offset;
        }
        // The main stage merges by index onto WriteSave's default stage, an event stage lands
        // second, nulls are dropped, and ActiveEvent is 1 only when an event stage is given.
        run.WriteSave("", new JObject
        {
            ["MergeEntityCounter"] = merges, ["StageInstances"] = new JArray(new[] { stage, eventStage }.Where(s => s != null)),
            ["EventInstances"] = new JArray(new[] { played }.Where(s => s != null)), ["ActiveEvent"] = eventStage == null ? 0 : 1,
        }.ToString(), offset);
    }

    [Fact]
    public void EventStartsInItsWindowAfterEnoughMergesAndItsStagePlays()
    {
        using GameRun run = new GameRun(false);
        // Six saved merges meet the minimum of six, and one idle second brings up the tutorial
        // hand within the script's waits.
        run.SetConfig("event_min_merge_count", 6);
        run.SetConfig("tutorial_idle_seconds", 1);
        double offset = InEvent1();
        Save(run, offset, 6, Stage(0, 1, 1, 1, 1));
        string output = run.Play(Start, "wait 1", "tree " + Pop + "NewEventPopup", "tree " + Top + "EventButton",
            "click " + Pop + "NewEventPopup/BottomBar/PlayButton", "wait 2.5", "tree Game/TutorialHand",
            "click " + Top + "EventButton", "wait 1", "tree Game/TutorialHand", "tree Game/Stages", "wait 4");

        Assert.True(Active(After(output, "tree " + Pop + "NewEventPopup"), "NewEventPopup"), output);
        string button = After(output, "tree " + Top + "EventButton");
        Assert.True(Active(button, "EventButton"), output);
        // One day into the window the countdown reads three days, or one second less if the clock
        // passed a second during the run.
        Assert.Matches("Text: \"(3d 00:00:00|2d 23:59:..)\"", button);
        List<string> hand = Outputs(output, "tree Game/TutorialHand");
        // The hand is up before the event stage opens and gone once the event button switches to
        // it.
        Assert.True(Active(hand[0], "Hand") && !Active(hand[1], "Hand"), output);
        string stages = After(output, "tree Game/Stages");
        // The main stage is hidden while the event stage shows the first event kind.
        Assert.Contains("StagePrefab(Clone)#0 (inactive)", stages);
        Assert.Contains("sprite=" + EventKinds[0]["graphics"], stages);
        Assert.Equal(1, (int)run.Saved()["ActiveEvent"]);
    }

    [Fact]
    public void LastEventKindCompletesTheEventAndItsEndReturnsToTheTankForGood()
    {
        using GameRun run = new GameRun(false);
        double offset = InEvent1();
        int last = (int)EventKinds.Last()["id"];
        // The event stage holds two fish one kind short of the last event kind; the tap on the
        // first of them must end in a completed event.
        Save(run, offset, 100, Stage(0, 1, 1, 1, 1), Stage(1, 1, (int)EventKinds[0]["id"], last - 1, last - 1), Event1(offset, -60, 3 * 86400, last - 1));
        string output = run.Play(Start, "wait 1", "click " + Top + "EventButton", "wait 1",
            "tap Game/Stages/StagePrefab#1/EntityContainer/EntityFish#0", "wait 2", "tree " + Pop + "EventFinishedPopup", "wait 6");
        string popup = After(output, "tree " + Pop + "EventFinishedPopup");
        Assert.True(Active(popup, "EventFinishedPopup") && Active(popup, "Completed"), output);
        JObject save = run.Saved();
        Assert.Equal(1, (int)save["EventInstances"][0]["_CompletedInStage"]);

        save["StartGameCounter"] = 0;
        // The save is edited on disk: the end moves one second before the shifted now, so the next
        // run starts after the window has closed.
        save["EventInstances"][0]["_End"] = Now + offset - 1;
        File.WriteAllText(run.SavePath, save.ToString());
        output = run.Play(Start, "tree " + Pop + "EventFinishedPopup", "tree Game/Stages",
            "click " + Pop + "EventFinishedPopup/BottomBar/CloseButton", "wait 3", "tree " + Pop + "NewEventPopup",
            "tree " + Top + "EventButton", "wait 4");
        popup = After(output, "tree " + Pop + "EventFinishedPopup");
        // Ended by time rather than by completion, the popup shows without Completed, the event
        // stage is gone and no new event is offered.
        Assert.True(Active(popup, "EventFinishedPopup") && !Active(popup, "Completed"), output);
        Assert.DoesNotContain("StagePrefab(Clone)#1", After(output, "tree Game/Stages"));
        Assert.False(Active(After(output, "tree " + Pop + "NewEventPopup"), "NewEventPopup"), output);
        Assert.False(Active(After(output, "tree " + Top + "EventButton"), "EventButton"), output);
        save = run.Saved();
        Assert.Equal(0, (int)save["ActiveEvent"]);
        Assert.Single(save["StageInstances"]);
    }

    [Fact]
    public void TheMutatorRaisingTheEggToTheLastEventKindCompletesTheEvent()
    {
        using GameRun run = new GameRun(false);
        double offset = InEvent1();
        JToken egg = EventKinds[EventKinds.Count - 2];
        JObject stage = Stage(1, 1, (int)egg["id"], (int)egg["id"]);
        // One step short of the egg's threshold, the era-1 first kind's max steps times the egg's
        // koef, truncated, minus one; e.g. 10 steps and koef 1.5 give 15 - 1 = 14, so one mutator
        // click reaches the last event kind.
        stage["MutatorValue"] = (int)((double)Kinds(1)[0]["mutator_max_steps_count"] * (double)egg["mutator_max_steps_count_koef"]) - 1;
        Save(run, offset, 100, Stage(0, 1, 1, 1, 1), stage, Event1(offset, -60, 3 * 86400, (int)egg["id"]));
        string output = run.Play(Start, "wait 1", "click " + Top + "EventButton", "wait 1", "click MainCanvas/MainScreen/BottomBar/MutatorBar", "wait 2",
            "tree " + Pop + "EventFinishedPopup", "wait 4");

        string popup = After(output, "tree " + Pop + "EventFinishedPopup");
        Assert.True(Active(popup, "EventFinishedPopup") && Active(popup, "Completed"), output);
        Assert.Equal(1, (int)run.Saved()["EventInstances"][0]["_CompletedInStage"]);
    }

    [Fact]
    public void MuseumWalksErasAndEventsAndShowsFishInfo()
    {
        using GameRun run = new GameRun(false);
        int era2 = (int)Kinds(2)[0]["id"];
        // Stage Id 2 holds an era-2 egg and two era-2 kinds; event 1 closed two days ago with the
        // kinds from its first to first + 2 discovered.
        Save(run, 0, 0, Stage(0, 2, era2, era2, era2 + 1, era2 + 1), null, Event1(0, -5 * 86400, -2 * 86400, (int)EventKinds[0]["id"] + 2));
        string screen = "MainCanvas/MuseumScreen";
        string output = run.Play(Start, "click " + Top + "MuseumButton", "wait 1", "tree Game/Museum", "tree " + screen,
            "click " + screen + "/PrevButton", "wait 1", "tree Game/Museum", "tree " + screen,
            "click " + screen + "/NextButton", "click " + screen + "/NextButton", "wait 1", "tree Game/Museum", "tree " + screen,
            "tap Game/Museum/FishContainer/EntityFish#1", "wait 1", "tree " + Pop + "MuseumFishInfoPopup",
            "click " + Pop + "MuseumFishInfoPopup/BottomBar/CloseButton", "click " + screen + "/BackButton", "wait 1",
            "tree Game", "tree " + screen, "wait 4");

        List<string> museum = Outputs(output, "tree Game/Museum");
        List<string> screens = Outputs(output, "tree " + screen);
        // Era 2 shows its two kinds, Prev moves to era 1 with all its kinds, and two Next clicks
        // pass era 2 again to the event's three kinds.
        Assert.Equal(new[] { 2, Kinds(1).Count, 3 }, museum.Select(t => Regex.Matches(t, "EntityFish").Count));
        Assert.Contains("Era2bg", museum[0]);
        Assert.True(Active(museum[2], "Bg") && !Active(museum[2], "BgParallax"), output);
        // Prev is hidden on era 1 and Next on the event page, the two ends of this walk.
        Assert.False(Active(screens[1], "PrevButton") || Active(screens[2], "NextButton"), output);
        string info = After(output, "tree " + Pop + "MuseumFishInfoPopup");
        Assert.True(Active(info, "MuseumFishInfoPopup"), output);
        // Single fails unless the popup names exactly one event kind, whose icon must then match.
        JToken kind = EventKinds.Single(k => info.Contains("FishName: \"" + k["name"] + "\""));
        Assert.Contains("FishIcon: sprite=" + kind["graphics"], info);
        Assert.False(Active(After(output, "tree Game"), "Museum") || Active(screens[3], "MuseumScreen"), output);
        Assert.Equal(1, (int)run.Saved()["MuseumOpenCounter"]);
    }

    [Fact]
    public void TutorialHandPointsAtAFishToMergeElseTheGeneratorElseTheMutator()
    {
        using GameRun run = new GameRun(false);
        run.SetConfig("tutorial_idle_seconds", 1);
        Save(run, 0, 0, Stage(0, 1, 1, 1, 1));
        string output = run.Play(Start, "wait 2", "tree Game/TutorialHand", "tap Game/TutorialHand/Hand", "frames 2",
            "tree Game/TutorialHand", "wait 1", "tree Game/Stages");
        List<string> hand = Outputs(output, "tree Game/TutorialHand");
        Assert.True(Active(hand[0], "Hand") && !Active(hand[1], "Hand"), output);
        Assert.Contains("sprite=" + Kinds(1)[1]["graphics"], After(output, "tree Game/Stages"));

        // A tank with no pair: the generator while it has room, nothing once full, the mutator while affordable.
        int max = Kinds(1).Count;
        // Every slot holds the kind whose id equals the era-1 kind count, so the tank has no pair;
        // the slot count is the first row of IDLE_MERGE_GAME_PLAYER.
        int[] full = Enumerable.Repeat(max, (int)Data("IDLE_MERGE_GAME_PLAYER")[0]["characters"]).ToArray();
        string[] script = { Start, "wait 2", "tree Game/TutorialHand", "click MainCanvas/MainScreen/BottomBar", "wait 2.5", "tree Game/TutorialHand" };
        // One slot free: the hand first points at the generator, then hides once the bottom-bar
        // click fills the tank.
        Save(run, 0, 0, Stage(0, 1, max, full.Skip(1).ToArray()));
        output = run.Play(script);
        hand = Outputs(output, "tree Game/TutorialHand");
        Assert.True(Active(hand[0], "Hand") && !Active(hand[1], "Hand"), output);
        // Full tank, egg one below and the default 100 coins: the hand stays up for the mutator.
        Save(run, 0, 0, Stage(0, 1, max - 1, full));
        output = run.Play(script);
        Assert.True(Active(After(output, "tree Game/TutorialHand"), "Hand"), output);
    }

    [Fact]
    public void HelpPopupAnimationRunsThroughItsStepsStartsOverAndStopsWhenClosed()
    {
        using GameRun run = new GameRun(false);
        Save(run, 0, 0, Stage(0, 1, 1, 1, 1));
        string popup = Pop + "TutorialHelpPopup";
        string output = run.Play(Start, "click " + Top + "HelpButton", "frames 2", "tree " + popup, "wait 6", "tree " + popup,
            "wait 4", "tree " + popup, "wait 4", "tree " + popup, "click " + popup + "/CloseButton", "wait 4", "tree " + popup);

        List<string> trees = Outputs(output, "tree " + popup);
        // Waits of 6 and 4 seconds step through the three texts and back to the first; after
        // closing, Text1 is active again and the popup is not.
        Assert.Equal(new[] { "Text1", "Text2", "Text3", "Text1", "Text1" },
            trees.Select(t => string.Concat(new[] { "Text1", "Text2", "Text3" }.Where(n => Active(t, n)))));
        Assert.False(Active(trees[4], "TutorialHelpPopup"), output);
    }

    [Fact]
    public void MusicAndLanguageButtonsChangeTheSettingsAndAreSaved()
    {
        using GameRun run = new GameRun(false);
        Save(run, 0, 0, Stage(0, 1, 1, 1, 1));
        string title = Pop + "TutorialHelpPopup/TopBar";
        string language = "click " + Top + "LanguageButton";
        string music = "click " + Top + "MusicButton";
        string output = run.Play(Start, "tree MainApp", "click " + Top + "HelpButton", "frames 2", "tree " + title,
            "click " + Pop + "TutorialHelpPopup/CloseButton", language, "frames 2", "tree " + title,
            music, "frames 2", "tree MainApp", "tap Game/Stages/StagePrefab/EntityContainer/EntityFish#0", "frames 2", "tree MainApp",
            music, "frames 2", "tree MainApp", language, language, language, language, language, language, language, "frames 2",
            "tree " + title, music, "wait 6");

        // Music stops on the first click, stays stopped through a fish tap, plays on the second
        // click; a third click before the end leaves MusicOn false.
        Assert.Equal(new[] { "playing music", "stopped music", "stopped music", "playing music" },
            Outputs(output, "tree MainApp").Select(t => Regex.Match(t, "MainApp: (.*)").Groups[1].Value));
        JToken text = Data("Localizations").Single(l => (int)l["id"] == 125);
        // Localization 125 in the title: English upper-cased, German after one language click,
        // Arabic as written after seven more, and ar is saved.
        Assert.Equal(new[] { ((string)text["en"]).ToUpper(), ((string)text["de"]).ToUpper(), (string)text["ar"] },
            Outputs(output, "tree " + title).Select(t => Regex.Match(t, "Text: \"(.*)\"").Groups[1].Value));
        JObject save = run.Saved();
        Assert.False((bool)save["MusicOn"]);
        Assert.Equal("ar", (string)save["Language"]);
    }
}
