/*
 * Drives the game model in this process through GameRun. Each test writes or reuses a save, hosts
 * the scenes for 40 frames to get the Model, then calls its debug commands, stage helpers and
 * commands directly and asserts on GameData, the stage data and the actions it raises. The event
 * tests move the clock relative to event 1's start through WriteSave's last argument. The logger
 * test registers recording loggers around Logger.Init and routes Unity's Debug calls through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static GameRun;

// The debug commands, the event stage's rates and the next event, on the model that the host's scenes
// build in this process; and the logger. Static state: only in classes of the "Model" collection.
[Collection("Model")]
public class ModelTests
{
    // The game started on a save with these fish, its clock shifted to `after` seconds from event 1's start.
    private static Model InEvent1(double after, int merges, string ids)
    {
        using GameRun run = new GameRun(false);
        // The offset EventStart(1) + after - Now places the game's now `after` seconds past event
        // 1's start: after = 3600 is one hour into the event, and a negative value lands before
        // it.
        run.WriteSave(ids, "{MergeEntityCounter:" + merges + "}", EventStart(1) + after - Now);
        return run.Host("frames 40");
    }

    [Fact]
    public void DebugCommandsChangeStageCoinsAndBonuses()
    {
        using GameRun run = new GameRun(false);
        Model m = run.Host("frames 40");
        List<string> actions = new List<string>();
        // The handlers record eras and created entities as strings, so later Contains checks can
        // test what was raised.
        m._Actions.OnNewEraStarted += () => actions.Add("era");
        m._Actions.OnCreateEntity += e => actions.Add("entity " + e.StageType + " " + e.Id + " " + e.EntityType);
        IDebugCommands debug = m.DEBUG;
        StageData stage = m._GameData._GetStage(StageType.DEFAULT);
        debug.NextEntity(StageType.DEFAULT);
        Assert.Equal(2, stage.LatestEntityDiscovered);
        Assert.Contains("entity DEFAULT 2 DEFAULT", actions);
        // After these ten further calls, discovery equals MaxEntityId, the stage's last kind.
        for (int i = 0; i < 10; i++) debug.NextEntity(StageType.DEFAULT);
        Assert.Equal(stage.MaxEntityId, stage.LatestEntityDiscovered);

        // AddCoins multiplies the balance by 2.5, so 1000 becomes 2500, and the top bar text must
        // show the same value formatted by ViewModel.Format.
        double coins = m._GameData.PlayerCoins * 2.5;
        debug.AddCoins();
        Assert.Equal(coins, m._GameData.PlayerCoins);
        Assert.Equal(ViewModel.Format(coins), MainApp.UI.MainScreen.transform.Find("TopBar/Coins/Text").GetComponent<TextMeshProUGUI>().text);
        // A bonus is listed in BonusInstances by its type and is raised as an entity with id 0.
        debug.SpawnBonusEntity(StageType.DEFAULT, EntityType.SPECIAL);
        Assert.Equal(new[] { EntityType.SPECIAL }, m._GameData.BonusInstances);
        Assert.Contains("entity DEFAULT 0 SPECIAL", actions);

        // SetEra moves the default stage to era 2, makes its egg the lowest character id of that
        // era and empties the tank.
        debug.SetEra(StageType.DEFAULT);
        Assert.Equal(new[] { 2, Definitions.Character.GetMinId(2), 0 }, new[] { stage.Id, stage.EggEntityId, stage.EntityIds.Count() });
        Assert.Contains("era", actions);
        int buffer = stage.MutatorBufferSize;
        debug.AddMutatorBuffer(StageType.DEFAULT, 3);
        Assert.Equal(buffer + 3, stage.MutatorBufferSize);
        // The step price is StatTotalCoins spread over the new buffer size: a buffer of 7 grown to
        // 10 with 5000 total coins gives a price of 500.
        Assert.Equal(m._GameData.StatTotalCoins / (buffer + 3), stage.MutatorStepPrice);
        // The reported delta may be up to 5 below the stage's value but never above it.
        Assert.InRange(debug.GetAutoMutatorIncreaseDelta(StageType.DEFAULT), stage.AutoMutatorIncreaseTimeDelta - 5, stage.AutoMutatorIncreaseTimeDelta);
    }

    [Fact]
    public void AddTimeAndToggleNewDefinitionsSurviveARestart()
    {
        using GameRun run = new GameRun(false);
        Model m = run.Host("frames 40");
        double before = ServerTime.GetTimestamp();
        m.DEBUG.AddTime(3600);
        // The 10-second margin allows for wall time passing between the two reads.
        Assert.InRange(ServerTime.GetTimestamp() - before, 3600, 3610);
        m.DEBUG.ToggleNewDefinitions();
        Assert.Equal(-1, m._GameData.UseNewCharacterDefinition);

        MainApp.Restart(true);
        // The static offset is cleared by hand after the restart, so reading 3600 again proves
        // that it came back from the save.
        ServerTime.TimeOffset = 0;
        m = run.Host("frames 40");
        Assert.Equal(3600, ServerTime.TimeOffset, 0.001);
        Assert.Equal(5, Definitions.Stages.GetMaxStage());
        m.DEBUG.ToggleNewDefinitions();
        Assert.Equal(1, m._GameData.UseNewCharacterDefinition);
    }

    [Fact]
    public void EventStagePlaysWithItsKindsAndRatesFromTheEventFactors()
    {
        // One hour into event 1, with two kind-3 fish and a saved merge counter of 100.
        Model m = InEvent1(3600, 100, "3,3");
        Tick(m);
        StructCharacter atStart = Definitions.Character.GetByID(3);
        StageData stage = m._GameData._GetStage(StageType.EVENT);
        foreach (StructEventCharacter kind in Definitions.EventCharacters.EventCharacters.Where(k => k.event_id == 1))
        {
            // Each event kind's rates are character 3's values scaled by the kind's factors, and
            // the step count is truncated: 10 steps at factor 1.25 gives 12.
            Assert.Equal(atStart.coins_generate * kind.coins_generate_koef, stage.StageHelper.GetCoinsGenerate(kind.id, false), 6);
            Assert.Equal((int)(atStart.mutator_max_steps_count * kind.mutator_max_steps_count_koef), stage.StageHelper.GetMutatorMaxSteps(kind.id));
        }
        Assert.Equal(stage.StageHelper.GetMutatorMaxSteps(stage.EggEntityId), stage.MutatorBufferSize);

        // The egg adds a third fish to the two saved ones.
        Assert.True(m.Commands.Egg(StageType.EVENT));
        Assert.Equal(3, stage.EntityIds.Count());
        int first = stage.EggEntityId;
        // Merging the first fish leaves one fish of the egg's kind and one of the next kind. It
        // counts 1 event merge, so the saved counter of 100 does not feed
        // StatEventMergeEntityCounter.
        Assert.Equal(EntityTapCommandResult.Merge, m.Commands.EntityTapMerge(EntityInstance.Create(StageType.EVENT, 1, first)));
        Assert.Equal(new[] { first, first + 1 }, stage.EntityIds);
        Assert.Equal(1, m._GameData.StatEventMergeEntityCounter);
        Tick(m);
        // After a tick, the stage's income is the sum of the two kinds' coin rates.
        Assert.Equal(stage.StageHelper.GetCoinsGenerate(first, false) + stage.StageHelper.GetCoinsGenerate(first + 1, false), stage.PlayerCoinsPerSec, 6);
    }

    [Fact]
    public void NextEventIsTheEarliestNotOver()
    {
        Assert.Equal(1, InEvent1(-86400, 0, "1,1")._GameData.NextEvent);
        // event_start_duration is counted in days; one minute after that span ends, event 2 is the
        // next event.
        Assert.Equal(2, InEvent1(Definitions.Events.GetByID(1).event_start_duration * 86400 + 60, 0, "1,1")._GameData.NextEvent);
    }

    private class RecordingLogger : ILogger
    {
        public readonly List<string> Lines = new List<string>();
        public void Info(string msg, string callstack = null) => Add("Info " + msg);
        public void Warning(string msg, string callstack = null) => Add("Warning " + msg);
        public void Error(string msg, string callstack = null) => Add("Error " + msg);

        private void Add(string line)
        {
            // Only lines with the marker are kept, so other messages the game logs at the same
            // time cannot disturb the asserts.
            if (line.Contains("logger-test")) Lines.Add(line);
        }
    }

    [Fact]
    public void LoggerAddedAfterInitReceivesEachMessageAtItsLevel()
    {
        RecordingLogger before = new RecordingLogger();
        Logger.AddLogger(before);
        Logger.Init();
        RecordingLogger logger = new RecordingLogger();
        Logger.AddLogger(logger);
        Debug.Log("logger-test info");
        Debug.LogWarning("logger-test warning");
        Debug.LogError("logger-test error");
        Debug.LogException(new InvalidOperationException("logger-test exception"));

        // The logger added after Init receives every level, and an exception arrives as an Error
        // line that contains its message, while the logger added before Init gets nothing.
        Assert.Equal(new[] { "Info logger-test info", "Warning logger-test warning", "Error logger-test error" }, logger.Lines.Take(3));
        Assert.Matches("^Error .*logger-test exception", logger.Lines[3]);
        Assert.Empty(before.Lines);
    }
}
