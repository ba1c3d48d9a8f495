using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

// The model built in this process as MainApp.InitModel builds it (definitions from the Resources beside
// the tests, a new or given save, ServerTime from it, Init); MainApp.instance holds it, a ViewModel and the
// MainCanvas prefab's UiController. Static state: use it only in classes of the "Model" collection.
internal sealed class ModelFixture
{
    public readonly Model Model = new Model();
    public readonly List<string> Actions = new List<string>();

    public ModelFixture(ProgressData data = null, double timeOffset = 0)
    {
        if (data != null && data.UseNewCharacterDefinition == 0)
        {
            data.UseNewCharacterDefinition = -1;
        }
        LoadDefinitions(data == null || data.UseNewCharacterDefinition == 1);
        if (data == null)
        {
            ServerTime.TimeOffset = timeOffset;
            data = new ProgressData();
            data.SetInitialData();
            data.TimeOffset = timeOffset;
        }
        ServerTime.TimeOffset = data.TimeOffset;
        data.UpdateVersion();
        MainApp app = new GameObject("MainApp").AddComponent<MainApp>();
        MainApp.instance = app;
        Set(app, "_Model", Model);
        Set(app, "_ViewModel", new ViewModel());
        Set(app, "_UI", Resources.Load<UiController>("Prefabs/MainCanvas"));
        Model.Init(data);

        Actions a = Model._Actions;
        a.OnNewStageCreated += t => Actions.Add("created " + t);
        a.OnStageRemoved += t => Actions.Add("removed " + t);
        a.OnEventCompleted += id => Actions.Add("completed " + id);
        a.OnEventEnded += id => Actions.Add("ended " + id);
        a.OnNewEraStarted += () => Actions.Add("era");
        a.OnCreateEntity += e => Actions.Add("entity " + e.StageType + " " + e.Id + " " + e.EntityType);
    }

    public GameData Data => Model._GameData;

    public ProgressData Saved => JsonUtility.FromJson<ProgressData>(Model.Serialize());

    public static void LoadDefinitions(bool newCharacters)
    {
        Definitions.Config = Load<DefinitionConfig>("IDLE_MERGE_GAME_CONFIG");
        Definitions.Player = Load<DefinitionPlayer>("IDLE_MERGE_GAME_PLAYER");
        Definitions.Events = Load<DefinitionEvents>("Events");
        Definitions.EventCharacters = Load<DefinitionEventCharacters>("EventCharacters");
        Definitions.Localizations = Load<DefinitionLocalizations>("Localizations");
        Definitions.Config.Init();
        Definitions.Events.Init();
        Definitions.Character = new DefinitionCharacter();
        Definitions.Stages = new DefinitionStages();
        Definitions.Character.data = newCharacters
            ? Load<DefinitionCharacterNewData>("IDLE_MERGE_GAME_CHARACTER_NEW").IDLE_MERGE_GAME_CHARACTER_NEW
            : Load<DefinitionCharacterData>("IDLE_MERGE_GAME_CHARACTER").IDLE_MERGE_GAME_CHARACTER;
        Definitions.Stages.data = newCharacters
            ? Load<DefinitionStagesNewData>("Stages_new").Stages_new
            : Load<DefinitionStagesData>("Stages").Stages;
    }

    // The clock shift that puts the game at this moment.
    public static double OffsetTo(double timestamp)
    {
        return timestamp - ServerTime.GetTimestampForDate(DateTime.UtcNow);
    }

    // Moves the clock on and runs the model's update (it acts once a second).
    public void Tick(double seconds = 1.5)
    {
        ServerTime.TimeOffset += seconds;
        Model.Update();
    }

    private static T Load<T>(string name)
    {
        return JsonUtility.FromJson<T>(Resources.Load<TextAsset>("Definitions/" + name).text);
    }

    private static void Set(MainApp app, string field, object value)
    {
        typeof(MainApp).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, value);
    }
}

[Collection("Model")]
public class ModelTests
{
    private static ModelFixture InEvent1(double after, int merges)
    {
        ModelFixture.LoadDefinitions(true);
        ModelFixture f = new ModelFixture(null, ModelFixture.OffsetTo(Definitions.Events.GetByID(1).StartTimestamp + after));
        f.Data.ProgressData.MergeEntityCounter = merges;
        return f;
    }

    [Fact]
    public void DebugCommandsChangeStageCoinsAndBonuses()
    {
        ModelFixture f = new ModelFixture();
        IDebugCommands debug = f.Model.DEBUG;
        StageData stage = f.Data._GetStage(StageType.DEFAULT);
        debug.NextEntity(StageType.DEFAULT);
        Assert.Equal(2, stage.LatestEntityDiscovered);
        Assert.Contains("entity DEFAULT 2 DEFAULT", f.Actions);
        for (int i = 0; i < 10; i++) debug.NextEntity(StageType.DEFAULT);
        Assert.Equal(stage.MaxEntityId, stage.LatestEntityDiscovered);

        double coins = f.Data.PlayerCoins * 2.5;
        debug.AddCoins();
        Assert.Equal(coins, f.Data.PlayerCoins);
        Assert.Equal(ViewModel.Format(coins), MainApp.UI.MainScreen.transform.Find("TopBar/Coins/Text").GetComponent<TextMeshProUGUI>().text);
        debug.SpawnBonusEntity(StageType.DEFAULT, EntityType.SPECIAL);
        Assert.Equal(new[] { EntityType.SPECIAL }, f.Data.BonusInstances);
        Assert.Contains("entity DEFAULT 0 SPECIAL", f.Actions);

        debug.SetEra(StageType.DEFAULT);
        Assert.Equal(new[] { 2, Definitions.Character.GetMinId(2), 0 }, new[] { stage.Id, stage.EggEntityId, stage.EntityIds.Count() });
        Assert.Contains("era", f.Actions);
        int buffer = stage.MutatorBufferSize;
        debug.AddMutatorBuffer(StageType.DEFAULT, 3);
        Assert.Equal(buffer + 3, stage.MutatorBufferSize);
        Assert.Equal(f.Data.StatTotalCoins / (buffer + 3), stage.MutatorStepPrice);
        Assert.InRange(debug.GetAutoMutatorIncreaseDelta(StageType.DEFAULT), stage.AutoMutatorIncreaseTimeDelta - 5, stage.AutoMutatorIncreaseTimeDelta);
    }

    [Fact]
    public void AddTimeAndToggleNewDefinitionsSurviveARestart()
    {
        ModelFixture f = new ModelFixture();
        double before = ServerTime.GetTimestamp();
        f.Model.DEBUG.AddTime(3600);
        Assert.InRange(ServerTime.GetTimestamp() - before, 3600, 3610);
        f.Model.DEBUG.ToggleNewDefinitions();
        Assert.Equal(-1, f.Data.UseNewCharacterDefinition);

        ServerTime.TimeOffset = 0;
        ModelFixture restarted = new ModelFixture(f.Saved);
        Assert.Equal(3600, ServerTime.TimeOffset);
        Assert.Equal(5, Definitions.Stages.GetMaxStage());
        restarted.Model.DEBUG.ToggleNewDefinitions();
        Assert.Equal(1, restarted.Saved.UseNewCharacterDefinition);
    }

    [Fact]
    public void EventStartsInsideItsWindowOnlyAfterEnoughMerges()
    {
        ModelFixture early = InEvent1(-3600, 100);
        early.Tick();
        Assert.Null(early.Data.ActiveEvent);
        ModelFixture f = InEvent1(3600, Definitions.Config.EventMinMergeCount - 1);
        f.Tick();
        Assert.Null(f.Data.ActiveEvent);
        f.Data.ProgressData.MergeEntityCounter++;
        f.Tick();

        EventInstance ev = f.Data._ActiveEvent;
        Assert.Equal(1, ev.Id);
        Assert.Equal(Definitions.Events.GetByID(1).event_duration * 86400, ev.End - ev.Start);
        int first = Definitions.EventCharacters.GetMinId(1);
        Assert.Equal(new[] { first, first }, f.Data.GetStage(StageType.EVENT).EntityIds);
        Assert.Equal(new[] { "created EVENT" }, f.Actions);
        Assert.Equal(0, f.Data.NextEvent);
    }

    [Fact]
    public void EventStagePlaysWithItsKindsAndRatesFromTheEventFactors()
    {
        ModelFixture f = InEvent1(3600, 100);
        f.Model.DEBUG.NextEntity(StageType.DEFAULT);
        f.Model.DEBUG.NextEntity(StageType.DEFAULT);
        f.Tick();
        StructCharacter atStart = Definitions.Character.GetByID(3);
        StageData stage = f.Data._GetStage(StageType.EVENT);
        foreach (StructEventCharacter kind in Definitions.EventCharacters.EventCharacters.Where(k => k.event_id == 1))
        {
            Assert.Equal(atStart.coins_generate * kind.coins_generate_koef, stage.StageHelper.GetCoinsGenerate(kind.id, false), 6);
            Assert.Equal((int)(atStart.mutator_max_steps_count * kind.mutator_max_steps_count_koef), stage.StageHelper.GetMutatorMaxSteps(kind.id));
        }
        Assert.Equal(stage.StageHelper.GetMutatorMaxSteps(stage.EggEntityId), stage.MutatorBufferSize);

        Assert.True(f.Model.Commands.EggIT10(StageType.EVENT));
        Assert.Equal(3, stage.EntityIds.Count());
        int first = stage.EggEntityId;
        Assert.Equal(EntityTapCommandResult.Merge, f.Model.Commands.EntityTapMerge(EntityInstance.Create(StageType.EVENT, 1, first)));
        Assert.Equal(new[] { first, first + 1 }, stage.EntityIds);
        Assert.Equal(1, f.Data.StatEventMergeEntityCounter);
        f.Tick();
        Assert.Equal(stage.StageHelper.GetCoinsGenerate(first, false) + stage.StageHelper.GetCoinsGenerate(first + 1, false), stage.PlayerCoinsPerSec, 6);
    }

    [Fact]
    public void EventEndRemovesTheStageAndAPassedEventDoesNotStartAgain()
    {
        ModelFixture f = InEvent1(3600, 100);
        f.Tick();
        ModelFixture restarted = new ModelFixture(f.Saved);
        Assert.Equal(1, restarted.Data.ActiveEvent.Id);
        Assert.NotNull(restarted.Data.GetStage(StageType.EVENT));
        restarted.Tick(restarted.Data.ActiveEvent.End - ServerTime.GetTimestamp() + 1);

        Assert.Null(restarted.Data.ActiveEvent);
        Assert.Null(restarted.Data.GetStage(StageType.EVENT));
        Assert.Equal(new[] { "removed EVENT", "ended 1" }, restarted.Actions);
        Assert.Equal(2, restarted.Data.NextEvent);
        restarted.Tick();
        Assert.Null(restarted.Data.ActiveEvent);
        ProgressData saved = restarted.Saved;
        Assert.Equal(0, saved.ActiveEvent);
        Assert.Null(saved.GetStageInstanceData(StageType.EVENT));
    }

    [Fact]
    public void NextEventIsTheEarliestNotOver()
    {
        Assert.Equal(1, InEvent1(-86400, 0).Data.NextEvent);
        Assert.Equal(2, InEvent1(Definitions.Events.GetByID(1).event_start_duration * 86400 + 60, 0).Data.NextEvent);
    }

    private class RecordingLogger : ILogger
    {
        public readonly List<string> Lines = new List<string>();
        public void Info(string msg, string callstack = null) => Add("Info " + msg);
        public void Warning(string msg, string callstack = null) => Add("Warning " + msg);
        public void Error(string msg, string callstack = null) => Add("Error " + msg);

        private void Add(string line)
        {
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

        Assert.Equal(new[]
        {
            "Info logger-test info", "Warning logger-test warning", "Error logger-test error",
            "Error InvalidOperationException: logger-test exception",
        }, logger.Lines);
        Assert.Empty(before.Lines);
    }
}
