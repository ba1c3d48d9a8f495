/*
 * Keeps the running game state and advances it. Init builds the Actions hub, GameData, the command
 * objects and stage data from saved progress; Update is then called repeatedly to recalculate
 * income when flagged and, at most once per second of server time, to expire bonuses, auto-tap the
 * egg generators, pay coins, refill mutator steps and start or end timed events. Entity spawning
 * flows from tap counts through SpawnNewEntityFromTapEgg into AddEntity and optional bonus
 * entities, each raising Actions notifications. Serialize writes the progress data to JSON.
 */
using System;
using UnityEngine;

internal class Model : IModel
{
    /// <summary>
    /// Server timestamp of the next one-second tick; it is 0 before the first Update, which makes
    /// that first call tick at once.
    /// </summary>
    private double Timer1s;

    // Actions
    public Actions _Actions;
    public GameData _GameData;

    // Commands
    private Commands _Commands;
    private DebugCommands _DEBUG;
    /// <summary>
    /// The bonus kinds that have their own spawn timers, iterated by InitBonusData and
    /// SpawnNewEntityFromTapEgg.
    /// </summary>
    private EntityType[] BonusTypes;

    public IActions Actions => _Actions;

    public IGameData GameData => _GameData;

    public ICommands Commands => _Commands;

    public IDebugCommands DEBUG => _DEBUG;

    public void Init(ProgressData progressData) {
        // Each helper stores itself in its static instance field, which InitStageInstance reads,
        // so both must exist before any stage is built.
        new StageHelperDefault(this);
        new StageHelperEvent(this);

        BonusTypes = new[] { EntityType.BOOST, EntityType.SPECIAL, EntityType.DOUBLE_INCOME };

        _Actions = new Actions();
        _GameData = new GameData(progressData);
        _Commands = new Commands(this);
        _DEBUG = new DebugCommands(this);

        _GameData.ProgressData.StartGameCounter++;

        _GameData.PlayerMaxXp = Definitions.Player.GetByLevel(_GameData.PlayerLevel).xp;

        // After the increment the counter is 1 only on a first launch. Only then does
        // OfflineCoinsConfirmed start true, so Update pays coins at once; on later launches
        // payment waits for confirmation.
        _GameData._OfflineCoinsConfirmed = this.GameData.StartGameCounter <= 1;
        _GameData.NextEvent = GetNextEvent();

        // Saved event stage data without an active event is dropped here, before InitStageInstance
        // would build a StageData from it.
        if (GameData.ActiveEvent == null) {
            var eventStageData = _GameData.ProgressData.GetStageInstanceData(StageType.EVENT);
            if (eventStageData != null)
                // Delete data of event without instance
                _GameData.ProgressData.StageInstances.Remove(eventStageData);
        }

        // A missing player id marks the first session, and a new random GUID is stored for the
        // player.
        if (_GameData.PlayerId == null) {
            _GameData._IsFirstSession = true;
            _GameData.ProgressData.PlayerId = Guid.NewGuid().ToString();
        }

        if (string.IsNullOrEmpty(GameData.Language))
            _GameData.ProgressData.Language = GetSystemLanguage();

        // Builds the default stage first, then the event stage; either is skipped when its saved
        // data is null.
        InitStageInstance(_GameData.ProgressData.GetStageInstanceData(StageType.DEFAULT));
        InitStageInstance(_GameData.ProgressData.GetStageInstanceData(StageType.EVENT));

        // Bonus timers are reset on every launch rather than restored from saved progress.
        InitBonusData();
    }

    /// <summary>
    /// Each bonus type gets fresh generator data flagged as first time, so SetNextTimestampForBonus
    /// uses the first-time period and then clears the flag.
    /// </summary>
    private void InitBonusData() {
        foreach (var bonusType in BonusTypes) {
            _GameData.BonusGeneratorData[bonusType] = new BonusGeneratorData { IsFirstTime = true };
            SetNextTimestampForBonus(bonusType);
        }
    }

    /// <summary>
    /// Raises saved entity ids to at least the stage's egg id; with EggEntityId 7, saved ids 3, 7,
    /// 9 become 7, 7, 9. It then wraps the data in a StageData with the helper for its type and
    /// adds it to GameData's stage list. The double income end time is computed as now plus the
    /// remaining bonus time.
    /// </summary>
    private void InitStageInstance(ProgressStageData stageData) {
        if (stageData != null) {
            for (var i = 0; i < stageData.EntityIds.Count; i++)
                if (stageData.EntityIds[i] < stageData.EggEntityId)
                    stageData.EntityIds[i] = stageData.EggEntityId;
            var bonusDoubleIncomeEndTimestamp =
                ServerTime.GetTimestamp() + GameData.BonusDoubleIncomeRemainingTime;
            var stage = stageData.Type == StageType.DEFAULT
                ? new StageData(stageData, StageHelperDefault.instance, _GameData.ProgressData.LastCoinsTimestamp,
                    bonusDoubleIncomeEndTimestamp, GameData.StatTotalCoins)
                : new StageData(stageData, StageHelperEvent.instance, _GameData.ProgressData.LastCoinsTimestamp,
                    bonusDoubleIncomeEndTimestamp, GameData.StatTotalCoins);
            _GameData._Stages.Add(stage);
        }
    }

    public string Serialize() {
        return JsonUtility.ToJson(_GameData.ProgressData);
    }

    /// <summary>
    /// Among events not yet in EventInstances whose end lies in the future, picks the one with the
    /// earliest start and returns its id, or 0 if none qualifies. closeTm -1 marks that nothing has
    /// been picked yet; for example, events starting at 500 and 300 give the one at 300. An event
    /// that has already started but is still running also qualifies.
    /// </summary>
    private int GetNextEvent() {
        var res = 0;
        var tm = ServerTime.GetTimestamp();
        double closeTm = -1;
        foreach (StructEvent ev in Definitions.Events.Events) {
            var alreadyPassedThisEvent = false;
            foreach (EventInstance instanceEvent in _GameData.ProgressData.EventInstances)
                if (instanceEvent.Id == ev.id) {
                    alreadyPassedThisEvent = true;
                    break;
                }

            if (!alreadyPassedThisEvent && ev.EndTimestamp > tm)
                if (ev.StartTimestamp < closeTm || closeTm == -1) {
                    closeTm = ev.StartTimestamp;
                    res = ev.id;
                }
        }

        return res;
    }

    /// <summary>
    /// Adds taps but caps the count at EggGeneratorGeneratesEach. At the cap, if the stage can take
    /// another entity, the count resets and one egg entity spawns. If the stage is full the count
    /// stays at the cap, so the spawn happens on the first later call after space frees up. For
    /// example, with a limit of 5 and 4 taps, adding 3 caps the count at 5 and spawns.
    /// </summary>
    public void IncreaseTapCountAuto(StageData stage, int count) {
        var eggGeneratorGeneratesEach = Definitions.Config.EggGeneratorGeneratesEach;
        if (stage._ButtonTaps <= eggGeneratorGeneratesEach) {
            stage._ButtonTaps += count;
            if (stage._ButtonTaps > eggGeneratorGeneratesEach)
                stage._ButtonTaps = eggGeneratorGeneratesEach;

            if (stage._ButtonTaps == eggGeneratorGeneratesEach && stage.CanSpawnNewEntity(_GameData.PlayerLevel)) {
                stage._ButtonTaps = 0;
                SpawnNewEntityFromTapEgg(stage, true);
            }
        }
    }

    private void DispatchSpawnEntityEvent(EntityInstance entityInstance) {
        _Actions.DispatchCreateEntity(entityInstance);
    }

    /// <summary>
    /// Chooses the first-time or repeat period for the bonus type from config, then clears
    /// IsFirstTime so later calls use the repeat period. The next spawn time is now plus that
    /// period, and any other type gets period 0 and is due at once. Throws if the type has no
    /// generator data yet.
    /// </summary>
    public void SetNextTimestampForBonus(EntityType bonusType) {
        double period = 0;
        switch (bonusType) {
            case EntityType.BOOST:
                period = _GameData.BonusGeneratorData[bonusType].IsFirstTime
                    ? Definitions.Config.SpecialBoostGeneratesFirstTime
                    : Definitions.Config.SpecialBoostGeneratesNextTime;
                break;
            case EntityType.SPECIAL:
                period = _GameData.BonusGeneratorData[bonusType].IsFirstTime
                    ? Definitions.Config.SpecialFishGeneratesFirstTime
                    : Definitions.Config.SpecialFishGeneratesNextTime;
                break;
            case EntityType.DOUBLE_INCOME:
                period = _GameData.BonusGeneratorData[bonusType].IsFirstTime
                    ? Definitions.Config.SpecialDoubleGeneratesFirstTime
                    : Definitions.Config.SpecialDoubleGeneratesNextTime;
                break;
        }

        _GameData.BonusGeneratorData[bonusType].IsFirstTime = false;
        _GameData.BonusGeneratorData[bonusType].NextTimestamp = ServerTime.GetTimestamp() + period;
    }

    /// <summary>
    /// Only manual taps (autoTap false) count toward GeneratedEntityCounter. After the egg entity
    /// is added, each bonus type that passes its limits and whose timer has passed is spawned. Its
    /// timer is then set to 0, and this loop skips zero timers, so each scheduled bonus spawns at
    /// most once until something sets a new timestamp.
    /// </summary>
    public void SpawnNewEntityFromTapEgg(StageData stage, bool autoTap) {
        if (stage.CanSpawnNewEntity(_GameData.PlayerLevel)) {
            if (autoTap == false)
                _GameData.ProgressData.GeneratedEntityCounter++;

            AddEntity(stage, stage.EggEntityId, autoTap, true);

            var timestamp = ServerTime.GetTimestamp();
            foreach (var bonusType in BonusTypes)
                if (CanSpawnBonusEntity(stage, bonusType))
                    if (_GameData.BonusGeneratorData[bonusType].NextTimestamp != 0d) {
                        if (timestamp >= _GameData.BonusGeneratorData[bonusType].NextTimestamp) {
                            _GameData.BonusGeneratorData[bonusType].NextTimestamp = 0d;
                            SpawnBonusEntity(stage, bonusType);
                        }
                    }
        }
    }

    /// <summary>
    /// Counts toward the daily limit and records the type as on screen before raising the create
    /// event; the entity id passed is 0.
    /// </summary>
    public void SpawnBonusEntity(StageData stage, EntityType bonusType) {
        AddBonusEntityToPerDayLimit();
        _GameData._BonusInstances.Add(bonusType);
        DispatchSpawnEntityEvent(stage.CreateEntityInstance(0, bonusType, true));
    }

    /// <summary>
    /// Uses the day of year from the server clock. A new day resets the count to 0 before the
    /// increment, so the first bonus of a day leaves it at 1.
    /// </summary>
    private void AddBonusEntityToPerDayLimit() {
        var tm = ServerTime.GetDayOfYear();
        if (tm != _GameData.ProgressData.BonusEntityPerDayCurrentDay) {
            _GameData.ProgressData.BonusEntityPerDayCurrentDay = tm;
            _GameData.ProgressData.BonusEntityPerDayCurrentCount = 0;
        }

        _GameData.ProgressData.BonusEntityPerDayCurrentCount++;
    }

    /// <summary>
    /// Refuses when on-screen bonuses reach MaxVideoFishOnScreen, when this type is already on
    /// screen, or when today's count has reached AdsPerDay. Boost also requires no ready or active
    /// boost, and double income requires none active. Special requires LatestEntityDiscovered of at
    /// least EggEntityId + SpecialFishLevelKoef; with egg 10 and koef 5 that means 15 or more.
    /// </summary>
    private bool CanSpawnBonusEntity(StageData stage, EntityType entityType) {
        if (_GameData._BonusInstances.Count >= Definitions.Config.MaxVideoFishOnScreen)
            return false;
        if (_GameData._BonusInstances.IndexOf(entityType) != -1)
            return false;
        if (ServerTime.GetDayOfYear() == _GameData.ProgressData.BonusEntityPerDayCurrentDay &&
            _GameData.ProgressData.BonusEntityPerDayCurrentCount >= Definitions.Config.AdsPerDay)
            return false;

        switch (entityType) {
            case EntityType.BOOST:
                if (GameData.IsBonusBoostReady || GameData.IsBonusBoostActive)
                    return false;
                break;
            case EntityType.DOUBLE_INCOME:
                if (GameData.IsBonusDoubleIncomeActive)
                    return false;
                break;
            case EntityType.SPECIAL:
                if (stage.EggEntityId + Definitions.Config.SpecialFishLevelKoef > stage.LatestEntityDiscovered)
                    return false;
                break;
        }

        return true;
    }

    /// <summary>
    /// Appends the id to the saved stage list and flags income for recalculation on the next
    /// Update. An id above any discovered so far raises the discovered mark, mirrored into the
    /// active event for event stages, and dispatches NewEntityDiscovered before the create event.
    /// On an event stage, discovering an id at or above the event's highest character id records
    /// the current default stage id as where the event was completed and dispatches EventCompleted.
    /// </summary>
    public void AddEntity(StageData stage, int entityId, bool autoGenerated, bool dispatchCreateEvent) {
        var newEntityDiscovered = false;
        _GameData.ProgressData.GetStageInstanceData(stage.StageInstanceData.Type).EntityIds.Add(entityId);
        _GameData.InvalidateCoinsRecalculate = true;
        if (stage.LatestEntityDiscovered < entityId) {
            newEntityDiscovered = true;
            stage._LatestEntityDiscovered = entityId;
            _Actions.DispatchNewEntityDiscovered();
            if (stage.Type == StageType.EVENT)
                _GameData._ActiveEvent._LatestEntityDiscovered = entityId;
        }

        if (dispatchCreateEvent)
            DispatchSpawnEntityEvent(stage.CreateEntityInstance(entityId, EntityType.DEFAULT, autoGenerated));

        if (newEntityDiscovered && stage.Type == StageType.EVENT)
            if (entityId >= Definitions.EventCharacters.GetMaxId(stage.Id)) {
                _GameData._ActiveEvent._CompletedInStage = _GameData.GetStage(StageType.DEFAULT).Id;
                _Actions.DispatchEventCompleted(stage.Id);
            }
    }

    public void Update() {
        var timestamp = ServerTime.GetTimestamp();
        // Income recalculation runs on every call, ahead of the once-per-second tick.
        if (_GameData.InvalidateCoinsRecalculate == true) {
            _GameData.InvalidateCoinsRecalculate = false;
            _GameData.RecalculateCoinsPerSec();
        }

        // Ticks once the stored next-tick time has passed, then schedules the next tick one second
        // later, so a long frame still gives only one tick.
        if (Timer1s == 0 || Timer1s <= timestamp) {
            Timer1s = timestamp + 1;

            for (var i = 0; i < _GameData._Stages.Count; i++) {
                var stage = _GameData._Stages[i];

                // Clears expired boost and double income start timestamps; only double income
                // expiry notifies listeners.
                if (_GameData.BonusBoostStartTimestamp != 0d && GameData.BonusBoostRemainingTime <= 0)
                    _GameData.BonusBoostStartTimestamp = 0;

                if (_GameData.BonusDoubleIncomeStartTimestamp != 0 && GameData.BonusDoubleIncomeRemainingTime <= 0) {
                    _GameData.ProgressData.BonusDoubleIncomeStartTimestamp = 0;
                    _Actions.DispatchDoubleIncomeChanged();
                }

                IncreaseTapCountAuto(stage, 1);

                if (GameData.OfflineCoinsConfirmed)
                    // Generate coins
                {
                    // Pays coins for the time since the last payout, capped at MaxOfflineHours.
                    // For example, 3 hours away with a 2 hour cap pays 7200 seconds times the
                    // stage's coins per second, doubled while double income is active.
                    // LastCoinsTimestamp moves only after the loop, so every stage is paid for the
                    // same span.
                    var diff = Math.Min(Definitions.Config.MaxOfflineHours * 3600,
                        timestamp - _GameData.ProgressData.LastCoinsTimestamp);
                    AddCoins(stage.PlayerCoinsPerSec * (float) diff *
                              (GameData.IsBonusDoubleIncomeActive ? 2 : 1));
                }

                // Increase Mutator steps
                if (GameData.OfflineCoinsConfirmed &&
                    stage.StageInstanceData.MutatorBufferSize < stage.StageHelper.GetMutatorMaxSteps(stage.EggEntityId))
                    if (timestamp - stage.LastMutatorIncreaseTimestamp >= stage.AutoMutatorIncreaseTimeDelta) {
                        // Adds at most one mutator step per stage per tick, and only while the
                        // buffer is below the egg's max steps and AutoMutatorIncreaseTimeDelta has
                        // passed since the last step.
                        stage.StageInstanceData.MutatorBufferSize++;
                        stage.StageInstanceData.LastMutatorIncreaseTimestamp = timestamp;
                    }
            }

            // Until offline coins are confirmed the timestamp is left alone, so the pending
            // offline span keeps growing and is paid in full once confirmed.
            if (GameData.OfflineCoinsConfirmed)
                _GameData.ProgressData.LastCoinsTimestamp = timestamp;

            HandleEvents();
        }
    }

    /// <summary>
    /// When the active event's end time has passed, its stage and id are removed. Listeners then
    /// hear EventChanged, then StageRemoved, then EventEnded, with the next event chosen before the
    /// last one. Otherwise a scheduled event starts only after enough merges and only while the
    /// current time lies within its window.
    /// </summary>
    private void HandleEvents() {
        var currentTimestamp = ServerTime.GetTimestamp();
        var currentEvent = GameData.ActiveEvent;
        if (currentEvent != null) {
            if (currentTimestamp >= currentEvent.End) {
                var currentEventId = currentEvent.Id;
                RemoveEvent();
                _Actions.DispatchEventChanged();
                _Actions.DispatchStageRemoved(StageType.EVENT);
                _GameData.NextEvent = GetNextEvent();
                _Actions.DispatchEventEnded(currentEventId);
            }
        } else {
            if (_GameData.NextEvent != 0 && _GameData.MergeEntityCounter >= Definitions.Config.EventMinMergeCount) {
                var structEvent = Definitions.Events.GetByID(_GameData.NextEvent);
                if (structEvent.StartTimestamp <= currentTimestamp && structEvent.EndTimestamp >= currentTimestamp) {
                    var instanceEvent = new EventInstance {
                        _Id = _GameData.NextEvent,
                        _Start = ServerTime.GetTimestamp()
                    };
                    // event_duration is in days, so a value of 3 gives an end 259200 seconds after
                    // the start.
                    instanceEvent._End = instanceEvent._Start + structEvent.event_duration * 24 * 60 * 60;
                    instanceEvent.SetDefaultStageEntityIdAtEventStart(
                        _GameData._GetStage(StageType.DEFAULT).LatestEntityDiscovered);

                    _GameData.ProgressData.EventInstances.Add(instanceEvent);
                    _GameData.ProgressData.ActiveEvent = instanceEvent._Id;
                    _GameData._ActiveEvent = instanceEvent;

                    // The new event stage starts with the event's lowest character as its egg and
                    // a full mutator buffer for that character.
                    var eventStageInstanceData = new ProgressStageData {
                        Type = StageType.EVENT,
                        Id = instanceEvent.Id,
                        EggEntityId = Definitions.EventCharacters.GetMinId(instanceEvent.Id),
                        MutatorBufferSize = instanceEvent
                            .GetEventEntityValue(Definitions.EventCharacters.GetMinId(instanceEvent.Id))
                            .MutatorMaxSteps,
                        LastMutatorIncreaseTimestamp = ServerTime.GetTimestamp()
                    };

                    _GameData.ProgressData.StageInstances.Add(eventStageInstanceData);
                    // InitStageInstance builds and registers the StageData that is fetched right
                    // after.
                    InitStageInstance(eventStageInstanceData);

                    // Add first entities
                    var e = _GameData._GetStage(StageType.EVENT);
                    var eventEggId = e.StageHelper.GetStageEntitiesDefinition().GetMinId(e.Id);
                    // The two starting eggs go straight into the saved list without AddEntity, so
                    // no create or discovery events fire for them.
                    for (var i = 0; i < 2; i++) e.StageInstanceData.EntityIds.Add(eventEggId);
                    e._LatestEntityDiscovered = eventEggId;
                    _GameData._ActiveEvent._LatestEntityDiscovered = eventEggId;

                    _Actions.DispatchNewStageCreated(eventStageInstanceData.Type);
                    // Setting NextEvent to 0 keeps this branch from starting another event until
                    // the current one ends and GetNextEvent runs again.
                    _GameData.NextEvent = 0;
                    _Actions.DispatchEventChanged();
                }
            }
        }
    }

    public void SetStage(StageType stageType, int stageId) {
        _GameData._GetStage(stageType).SetStage(stageId, GameData.StatTotalCoins);
    }

    public void OpenMuseumScreenStat() {
        _GameData.ProgressData.MuseumOpenCounter++;
    }

    private void RemoveEvent() {
        RemoveStage(StageType.EVENT);
        _GameData.ProgressData.ActiveEvent = 0;
        _GameData._ActiveEvent = null;
    }

    /// <summary>
    /// Does nothing when no stage of this type exists.
    /// </summary>
    private void RemoveStage(StageType stageType) {
        var stage = _GameData._GetStage(stageType);
        if (stage != null) {
            _GameData._Stages.Remove(stage);
            _GameData.ProgressData.StageInstances.Remove(stage.StageInstanceData);
        }
    }

    /// <summary>
    /// A negative value spends coins without lowering the lifetime total; StageHelperDefault passes
    /// minus the current balance to zero it.
    /// </summary>
    public void AddCoins(double value) {
        _GameData.ProgressData.PlayerCoins += value;
        if (value > 0)
            _GameData.ProgressData.StatTotalCoins += value;
    }

    /// <summary>
    /// Maps the device language to one of the codes GetByID understands, returning "en" for any
    /// other language.
    /// </summary>
    public static string GetSystemLanguage() {
        var lang = "en";
        if (Application.systemLanguage == SystemLanguage.German) {
            lang = "de";
        } else if (Application.systemLanguage == SystemLanguage.Spanish) {
            lang = "es";
        } else if (Application.systemLanguage == SystemLanguage.Portuguese) {
            lang = "pt";
        } else if (Application.systemLanguage == SystemLanguage.Dutch) {
            lang = "nl";
        } else if (Application.systemLanguage == SystemLanguage.French) {
            lang = "fr";
        } else if (Application.systemLanguage == SystemLanguage.Italian) {
            lang = "it";
        } else if (Application.systemLanguage == SystemLanguage.Russian) {
            lang = "ru";
        } else if (Application.systemLanguage == SystemLanguage.Arabic) {
            lang = "ar";
        }

        return lang;
    }
}
