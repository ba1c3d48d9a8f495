/*
 * Wraps the serialized ProgressData in runtime game state. GameData exposes read-only views of
 * progress fields alongside session fields held outside ProgressData: boost timing, active event,
 * bonus offers and the stage list. StageData pairs one ProgressStageData with a stage helper and
 * caches derived values: entity id range, step price, coins per second and offline coins. Init
 * computes these values, and SetStage and RecalculateCoinsPerSec refresh them. EventInstance
 * derives per-event entity stats from a base character definition. ProgressData holds the saved
 * fields and can initialise, version-upgrade or migrate them.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Scheduling data for one bonus type, held in GameData.BonusGeneratorData keyed by EntityType.
/// </summary>
internal class BonusGeneratorData
{
	public double NextTimestamp;
	public bool IsFirstTime;
}

internal class GameData : IGameData
{
    public readonly ProgressData ProgressData;

	public int _StatEventMergeEntityCounter; // не стал добавлять в ProgressData, потому что не хочу, чтобы это разводило версии сейвов и чтобы не думали игроки (сейв на сервере)
	public EventInstance _ActiveEvent;
	public readonly Dictionary<EntityType, BonusGeneratorData> BonusGeneratorData;
	/// <summary>
	/// XP needed for the current level, reloaded by EntityTapMerge on level-up; it lives only here,
	/// not in ProgressData.
	/// </summary>
	public int PlayerMaxXp;

	public bool _IsFirstSession;
	/// <summary>
	/// Set by ClaimOfflineCoins once the offline reward has been paid.
	/// </summary>
	public bool _OfflineCoinsConfirmed;

	public int NextEvent;

	/// <summary>
	/// Stages are looked up by type with a linear scan; at most one per type is expected, and
	/// _GetStage returns the first match.
	/// </summary>
	public readonly List<StageData> _Stages;

	/// <summary>
	/// A start timestamp above zero means the boost is running, and the last tap time throttles
	/// boost spawns in Egg.
	/// </summary>
	public double BonusBoostStartTimestamp;
	public bool BonusBoostIsReady;
	public double LastBonusBoostTapTimestamp;

	/// <summary>
	/// Bonus types currently on offer; each bonus handler removes its own type when resolved.
	/// </summary>
	public readonly List<EntityType> _BonusInstances;
	
	/// <summary>
	/// Raised by commands whose changes alter coin rates, so a later step knows to recalculate.
	/// </summary>
	public bool InvalidateCoinsRecalculate;


	/// <summary>
	/// Rebuilds every event's derived entity values from its stored start entity id, then binds the
	/// active event by id. An ActiveEvent of 0 means none, and an unmatched id leaves _ActiveEvent
	/// null.
	/// </summary>
	public GameData(ProgressData progressData)
	{
		ProgressData = progressData;
		
		_Stages = new List<StageData>();
		_BonusInstances = new List<EntityType>();

		BonusGeneratorData = new Dictionary<EntityType, BonusGeneratorData>();

		foreach(EventInstance item in ProgressData.EventInstances)
		{
			item.SetDefaultStageEntityIdAtEventStart(item.DefaultStageEntityIdAtEventStart);
		}


		if(ProgressData.ActiveEvent != 0)
		{
			foreach(EventInstance item in ProgressData.EventInstances)
			{
				if(item.Id == ProgressData.ActiveEvent)
				{
					_ActiveEvent = item;
					_ActiveEvent.SetDefaultStageEntityIdAtEventStart(ActiveEvent.DefaultStageEntityIdAtEventStart);
					break;
				}
			}
		}

	}


	public string PlayerId
	{
		get
		{
			return ProgressData.PlayerId;
		}
	}

	public int PlayerLevel
	{
		get
		{
			return ProgressData.PlayerLevel;
		}
	}

	public int PlayerXp
	{
		get
		{
			return ProgressData.PlayerXp;
		}
	}

	public double PlayerCoins
	{
		get
		{
			return ProgressData.PlayerCoins;
		}
	}

	public double StatTotalCoins
	{
		get
		{
			return ProgressData.StatTotalCoins;
		}
	}

	public int StartGameCounter
	{
		get
		{
			return ProgressData.StartGameCounter;
		}
	}

	public int MergeEntityCounter
	{
		get
		{
			return ProgressData.MergeEntityCounter;
		}
	}

	public double BonusDoubleIncomeStartTimestamp
	{
		get
		{
			return ProgressData.BonusDoubleIncomeStartTimestamp;
		}
	}

	public int StatEventMergeEntityCounter
	{
		get
		{
			return _StatEventMergeEntityCounter;
		}
	}

	public int GeneratedEntityCounter
	{
		get
		{
			return ProgressData.GeneratedEntityCounter;
		}
	}

	public bool MusicOn
	{
		get
		{
			return ProgressData.MusicOn;
		}
	}

	public int MuseumOpenCounter
	{
		get 
		{
			return ProgressData.MuseumOpenCounter;
		}
	}

	public int UseNewCharacterDefinition 
	{ 
		get 
		{ 
			return ProgressData.UseNewCharacterDefinition;
		}
	}


	public IEventInstance ActiveEvent
	{
		get
		{
			return _ActiveEvent;
		}
	}

	public bool IsFirstSession
	{
		get
		{
			return _IsFirstSession;
		}
	}

	public bool OfflineCoinsConfirmed
	{
		get
		{
			return _OfflineCoinsConfirmed;
		}
	}

	/// <summary>
	/// Returns a fresh array each call, so callers can iterate without being able to change
	/// _Stages.
	/// </summary>
	public IEnumerable<IStageData> Stages
	{
		get
		{
			IStageData[] stages = new IStageData[_Stages.Count];

			int index = 0;
			foreach(StageData data in _Stages)
			{
				stages[index++] = data;
			}

			return stages;
		}
	}

	public IEnumerable<IEventInstance> Events
	{
		get
		{
			IEventInstance[] events = new IEventInstance[ProgressData.EventInstances.Count];

			int index = 0;
			foreach(EventInstance eventInstance in ProgressData.EventInstances)
			{
				events[index++] = eventInstance;
			}

			return events;
		}
	}

	/// <summary>
	/// Total offline coins waiting to be claimed, summed over all stages.
	/// </summary>
	public double OfflineCoins
	{
		get
		{
			double result = 0;
			foreach(StageData stageData in _Stages)
			{
				result += stageData.OfflineCoins;
			}

			return result;
		}
	}

	/// <summary>
	/// Write-only and forwards to ProgressData so the value is kept with the progress.
	/// </summary>
	public double TimeOffset
	{ 
		set 
		{ 
			ProgressData.TimeOffset = value; 
		} 
	}


	public bool IsBonusBoostActive
	{
		get
		{
			return BonusBoostStartTimestamp > 0;
		}
	}

	public bool IsBonusBoostReady
	{
		get
		{
			return BonusBoostIsReady;
		}
	}

	public bool IsBonusDoubleIncomeActive
	{
		get
		{
			return BonusDoubleIncomeStartTimestamp > 0;
		}
	}

	/// <summary>
	/// Start plus configured duration minus now. For example, start 1000, duration 60 and now 1030
	/// gives 30; the value goes negative after expiry.
	/// </summary>
	public double BonusBoostRemainingTime
	{
		get
		{
			return BonusBoostStartTimestamp + Definitions.Config.EvolutionBoostDuration - ServerTime.GetTimestamp();
		}
	}

	public double BonusDoubleIncomeRemainingTime
	{
		get
		{
			return BonusDoubleIncomeStartTimestamp + Definitions.Config.SpecialDoubleDuration - ServerTime.GetTimestamp();
		}
	}

	public EntityType[] BonusInstances
	{
		get
		{
			EntityType[] result = new EntityType[_BonusInstances.Count];
			_BonusInstances.CopyTo(result);
			return result;
		}
	}

	public int RateApp
	{
		get
		{
			return ProgressData.RateApp;
		}
	}

	public string Language
	{
		get
		{
			return ProgressData.Language;
		}
	}

	/// <summary>
	/// True only while no rewarded video has been counted; UpdateVersion sets the counter to 1 for
	/// qualifying older saves.
	/// </summary>
	public bool CanGenerateBoostWithoutRewardedVideo 
	{ 
		get 
		{ 
			return ProgressData.RewardedVideoCounter == 0; 
		} 
	}

	public int GDPR
	{
		get
		{
			return ProgressData.GDPR;
		}
	}

	public IStageData GetStage(StageType stageType)
	{
		return _GetStage(stageType);
	}


	/// <summary>
	/// Linear search by stage type; returns null when the type has no stage.
	/// </summary>
	public StageData _GetStage(StageType stageType)
	{
		foreach(StageData stageData in _Stages)
		{
			if(stageData.StageInstanceData.Type == stageType)
			{
				return stageData;
			}
		}

		return null;
	}


	/// <summary>
	/// Rebuilds every stage's rate with the double-income flag passed as false.
	/// </summary>
	public void RecalculateCoinsPerSec()
	{
		foreach(StageData stageData in _Stages)
		{
			stageData.RecalculateCoinsPerSec(false);
		}
	}
}

/// <summary>
/// Saved record of one event's id, time window, completion stage and discovery progress, plus
/// per-entity stats derived at load.
/// </summary>
[Serializable]
public class EventInstance : IEventInstance
{
    public int _Id;
    public double _Start;
    public double _End;

    public int _DefaultStageEntityIdAtEventStart;
    public int _CompletedInStage;
	public int _LatestEntityDiscovered;

	/// <summary>
	/// Stats of one event entity after scaling by its event factors.
	/// </summary>
	[Serializable]
	public struct EventEntityValue
	{
		public int Id;
		public double CoinsGenerate;
		public double MutatorStepPrice;
		public int MutatorMaxSteps;
	}

	List<EventEntityValue> _EventEntityValues;

    public int Id
    {
        get
        {
            return _Id;
        }
    }

    public double Start
    {
        get
        {
            return _Start;
        }
    }

    public double End
    {
        get
        {
            return _End;
        }
    }

    public int DefaultStageEntityIdAtEventStart
    {
        get
        {
            return _DefaultStageEntityIdAtEventStart;
        }
    }

    public int CompletedInStage
    {
        get
        {
            return _CompletedInStage;
        }
    }

	public int LatestEntityDiscovered
	{
		get
		{
			return _LatestEntityDiscovered;
		}
	}

	/// <summary>
	/// Uses the given default-stage character as the base. Each event character whose event_id
	/// matches this event gets its coins, step price and max steps scaled by its own factors. Max
	/// steps are truncated, so a base of 7 with factor 1.5 gives 10. Calling again replaces the
	/// list.
	/// </summary>
	public void SetDefaultStageEntityIdAtEventStart(int defaultStageEntityIdAtEventStart)
	{
		_DefaultStageEntityIdAtEventStart = defaultStageEntityIdAtEventStart;

		StructCharacter character = Definitions.Character.GetByID(_DefaultStageEntityIdAtEventStart);

		_EventEntityValues = new List<EventEntityValue>();
		foreach (StructEventCharacter eventCharacter in Definitions.EventCharacters.EventCharacters)
		{
			if(eventCharacter.event_id == Id)
			{
				EventEntityValue entity = new EventEntityValue
				{
					Id = eventCharacter.id,
					CoinsGenerate = character.coins_generate * eventCharacter.coins_generate_koef,
					MutatorStepPrice = character.mutator_step_price * eventCharacter.mutator_step_price_koef, 
					MutatorMaxSteps = (int)(character.mutator_max_steps_count * eventCharacter.mutator_max_steps_count_koef)
				};

				_EventEntityValues.Add(entity);
			}
		}
	}

	public EventEntityValue GetEventEntityValue(int entityId)
	{
		foreach(EventEntityValue entity in _EventEntityValues)
		{
			if(entity.Id == entityId)
			{
				return entity;
			}
		}

		// An unknown id falls back to the first entry; with no entries the list indexer throws
		// ArgumentOutOfRangeException.
		return _EventEntityValues[0];
	}
}

/// <summary>
/// Serialized player progress. ID is the save name constant and DataVersion drives UpdateVersion.
/// </summary>
[Serializable]
public class ProgressData
{
	private const int DATA_VERSION_0 = 0;
	private const int DATA_VERSION_1 = 1;

	private const int CURRENT_DATA_VERSION = DATA_VERSION_1;
	public const string ID = "save_v2.dat";

	public int DataVersion;

	public string PlayerId;
	public int PlayerLevel;
	public int PlayerXp;
	public double PlayerCoins;
	public double StatTotalCoins;
	public double LastCoinsTimestamp;
	public int StartGameCounter;
	public int MergeEntityCounter;
	public int GeneratedEntityCounter;
	public bool MusicOn;
	public int MuseumOpenCounter;
	public int BonusEntityPerDayCurrentCount;
	public int BonusEntityPerDayCurrentDay;
	public List<EventInstance> EventInstances;
	public List<ProgressStageData> StageInstances;
	public int ActiveEvent;
	public double BonusDoubleIncomeStartTimestamp;
	public double TimeOffset;
	public int UseNewCharacterDefinition;
	public int RateApp;
	public string Language;

    public int RewardedVideoCounter;
		
	public int GDPR;

	/// <summary>
	/// Builds a new player: level 1, music on and one DEFAULT stage with id 1. Its egg is stage 1's
	/// minimum character and its buffer is that character's max steps. The stage gets
	/// StartFishCount entities of id 1, and coins and total coins both equal StartGoldCount.
	/// </summary>
	public void SetInitialData()
	{
		DataVersion = CURRENT_DATA_VERSION;

		PlayerLevel = 1;
		MusicOn = true;

		LastCoinsTimestamp = ServerTime.GetTimestamp();

		PlayerId = null;

		this.UseNewCharacterDefinition = 1;

		EventInstances = new List<EventInstance>();
		StageInstances = new List<ProgressStageData>();

		ProgressStageData stageProgressData = new ProgressStageData
		{
			Type = StageType.DEFAULT,
			Id = 1,
			EggEntityId = Definitions.Character.GetMinId(1),
			MutatorBufferSize = Definitions.Character.GetByID(Definitions.Character.GetMinId(1)).mutator_max_steps_count,
			LastMutatorIncreaseTimestamp = ServerTime.GetTimestamp()
		};

		StageInstances.Add(stageProgressData);

		for(int i = 0; i < Definitions.Config.StartFishCount; i++)
		{
			stageProgressData.EntityIds.Add(1);
		}

		StatTotalCoins = PlayerCoins = Definitions.Config.StartGoldCount;
	}

	/// <summary>
	/// Saves below version 1 that have no rewarded videos get a counter of 1 and
	/// GeneratedEntityCounter 100. That makes CanGenerateBoostWithoutRewardedVideo false for them.
	/// Any other version mismatch is just restamped to the current version.
	/// </summary>
	public void UpdateVersion()
	{
		if(DataVersion != CURRENT_DATA_VERSION)
		{
			if(DataVersion < DATA_VERSION_1)
			{
				//	Сколько использовано рекламного видео.
				if(RewardedVideoCounter == 0)
				{
					RewardedVideoCounter = 1;
					GeneratedEntityCounter = 100;		//	Check new player
				}
			}

			DataVersion = CURRENT_DATA_VERSION;
		}
	}
	
	/// <summary>
	/// Copies player fields from the older model, then resets the DEFAULT stage to the migrated
	/// era's first character and full buffer, keeping its entity ids. It expects a DEFAULT stage
	/// instance to already exist, because GetStageInstanceData returns null otherwise.
	/// </summary>
	public void Migrate(ProgressData_v1 fromModel)
	{
		//
		//	Common data
		//

		PlayerId = fromModel._PlayerId;
		PlayerLevel = fromModel._PlayerLevel;
		PlayerXp = fromModel._PlayerXp;
		StatTotalCoins = PlayerCoins = fromModel._PlayerCoins.ToDouble();
		LastCoinsTimestamp = fromModel._LastCoinsTimestamp;
		StartGameCounter = fromModel._StartGameCounter;
		MergeEntityCounter = fromModel._MergeEntityCounter;
		MusicOn = fromModel._MusicOn;
		MuseumOpenCounter = fromModel._MuseumOpenCounter;
		this.BonusEntityPerDayCurrentCount = fromModel.BonusEntityPerDayCurrentCount;
		this.BonusEntityPerDayCurrentDay = fromModel.BonusEntityPerDayCurrentDay;


		//	Stage

		ProgressStageData stageProgressData = GetStageInstanceData(StageType.DEFAULT);
		stageProgressData.Id = fromModel._Era;
		stageProgressData.EggEntityId = Definitions.Character.GetMinId(stageProgressData.Id);
		stageProgressData.MutatorBufferSize = Definitions.Character.GetByID(stageProgressData.EggEntityId).mutator_max_steps_count;
		stageProgressData.LastMutatorIncreaseTimestamp = ServerTime.GetTimestamp();
		stageProgressData.EntityIds = new List<int>();
		foreach(int entityId in fromModel._EntityIds)
		{
			stageProgressData.EntityIds.Add(entityId);
		}



		// Balance is raised to at least StartGoldCount; StatTotalCoins keeps the migrated value.
		double initialGolds = Definitions.Config.StartGoldCount;
		if(PlayerCoins < initialGolds)
		{
			PlayerCoins = initialGolds;
		}
	}


	/// <summary>
	/// Linear search by stage type; returns null when absent.
	/// </summary>
	public ProgressStageData GetStageInstanceData(StageType stageType)
	{
		foreach(ProgressStageData stageData in StageInstances)
		{
			if(stageData.Type == stageType)
			{
				return stageData;
			}
		}

		return null;
	}

}

/// <summary>
/// Saved state of one stage: era id, current egg entity, purchased steps, buffered steps, last
/// auto-increase time and held entity ids (duplicates allowed).
/// </summary>
[Serializable]
public class ProgressStageData
{
	public int Id;
	public StageType Type;
	public int EggEntityId;
	public int MutatorValue;
	public List<int> EntityIds;
	public int MutatorBufferSize;
    public double LastMutatorIncreaseTimestamp;

	public ProgressStageData()
	{
		EntityIds = new List<int>();
	}
}

/// <summary>
/// Runtime view of one stage. Getters read through to StageInstanceData, so changes made directly
/// on it are seen immediately, while underscore fields are cached values.
/// </summary>
internal class StageData : IStageData
{
    public int _ButtonTaps;
	public int _LatestEntityDiscovered;
	public int _MinEntityId;
	public int _MaxEntityId;

    readonly IStageHelper _StageHelper;
	readonly IStageEntities _StageEntitiesDefinition;

	public double PlayerCoinsPerSec;
	public double OfflineCoins;
	public double _MutatorStepPrice;
    public readonly ProgressStageData StageInstanceData;

	public double _AutoMutatorIncreaseTimeDelta;


	public StageData(ProgressStageData stageInstanceData, IStageHelper stageHelper, double lastTimestamp, double bonusDoubleIncomeEndTimestamp, double coinsEarned)
	{
		// The entity definition is fetched before Init runs, because Init reads its min and max
		// ids.
		_StageEntitiesDefinition = stageHelper.GetStageEntitiesDefinition();

		StageInstanceData = stageInstanceData;
		_StageHelper = stageHelper;


		Init(lastTimestamp, bonusDoubleIncomeEndTimestamp, coinsEarned);
	}


    public int Id
    {
        get
        {
			return StageInstanceData.Id;
        }
    }

    public StageType Type
    {
        get
        {
			return StageInstanceData.Type;
        }
    }

    public int EggEntityId
    {
        get
        {
			return StageInstanceData.EggEntityId;
        }
    }

    public int MutatorValue
    {
        get
        {
			return StageInstanceData.MutatorValue;
        }
    }

    public int MutatorBufferSize
    {
        get
        {
			return StageInstanceData.MutatorBufferSize;
        }
    }

    public IEnumerable<int> EntityIds
    {
        get
        {
			int[] result = new int[StageInstanceData.EntityIds.Count];
			StageInstanceData.EntityIds.CopyTo(result);
            return result;
        }
    }

    public int ButtonTaps
    {
        get
        {
            return _ButtonTaps;
        }
    }

	public int LatestEntityDiscovered
	{
		get
		{
			return _LatestEntityDiscovered;
		}
	}

    public int MinEntityId
    {
        get
        {
            return _MinEntityId;
        }
    }

    public int MaxEntityId
    {
        get
        {
            return _MaxEntityId;
        }
    }

    public IStageHelper StageHelper
    {
        get
        {
            return _StageHelper;
        }
    }

    public IStageEntities StageEntitiesDefinition
    {
        get
        {
            return _StageEntitiesDefinition;
        }
    }

	public double MutatorStepPrice
	{
		get
		{
			return _MutatorStepPrice;
		}
	}

	public double LastMutatorIncreaseTimestamp
	{
		get
		{
			return StageInstanceData.LastMutatorIncreaseTimestamp;
		}
	}

	public double AutoMutatorIncreaseTimeDelta
	{
		get
		{
			return _AutoMutatorIncreaseTimeDelta;
		}
	}



	void Init(double lastTimestamp, double bonusDoubleIncomeEndTimestamp, double coinsEarned)
	{
		// Latest discovered starts as the highest entity id currently held.
		foreach(int entityId in StageInstanceData.EntityIds)
		{
			if(LatestEntityDiscovered < entityId)
			{
				_LatestEntityDiscovered = entityId;
			}
		}
		
		// Step price is coins earned split over the buffer; for example 12000 over a buffer of 4
		// gives 3000.
		_MutatorStepPrice = coinsEarned / MutatorBufferSize;


		_MinEntityId = StageEntitiesDefinition.GetMinId(StageInstanceData.Id);
		_MaxEntityId = StageEntitiesDefinition.GetMaxId(StageInstanceData.Id);

		_AutoMutatorIncreaseTimeDelta = GetMutatorIncreaseTime();

		RecalculateCoinsPerSec(false);

		double currentTimestamp = ServerTime.GetTimestamp();
		// Offline time is capped at MaxOfflineHours. With 8 hours the cap is 28800 s, so a two-day
		// absence earns the rate times 28800.
		double totalTime = Math.Min(Definitions.Config.MaxOfflineHours * 60 * 60, (currentTimestamp - lastTimestamp));
		OfflineCoins = PlayerCoinsPerSec * totalTime;

		if(bonusDoubleIncomeEndTimestamp > 0)
		{
			// Double income adds a second helping for the part of the offline window before the
			// bonus ended. With last save at 1000 and bonus end at 1600, 600 s are added; a bonus
			// that ended before the save adds nothing.
			double bonusDoubleIncomeTime = Math.Min(Definitions.Config.MaxOfflineHours * 60 * 60, (Math.Min(currentTimestamp, bonusDoubleIncomeEndTimestamp) - lastTimestamp));
			if(bonusDoubleIncomeTime > 0)
			{
				OfflineCoins += PlayerCoinsPerSec * bonusDoubleIncomeTime;
			}
		}
	}

	public EntityInstance CreateEntityInstance(int entityId, EntityType entityType, bool autoGenerated)
	{
		return EntityInstance.Create(StageInstanceData.Type, StageInstanceData.Id, entityId, entityType, autoGenerated);
	}

	/// <summary>
	/// EggEntityId is reset before GetMutatorMaxSteps and GetMutatorIncreaseTime read it, so the
	/// buffer, interval and price all follow the new stage's first entity. The entity list starts
	/// empty.
	/// </summary>
	public void SetStage(int stageId, double coinsEarned)
	{
		StageInstanceData.Id = stageId;
		StageInstanceData.EggEntityId = StageEntitiesDefinition.GetMinId(stageId);
		StageInstanceData.MutatorValue = 0;
		StageInstanceData.MutatorBufferSize = StageHelper.GetMutatorMaxSteps(EggEntityId);
		StageInstanceData.LastMutatorIncreaseTimestamp = ServerTime.GetTimestamp();
		StageInstanceData.EntityIds = new List<int>();
		
		_AutoMutatorIncreaseTimeDelta = GetMutatorIncreaseTime();
		
		_MutatorStepPrice = coinsEarned / MutatorBufferSize;
		_MaxEntityId = StageEntitiesDefinition.GetMaxId(stageId);
		_MinEntityId = StageEntitiesDefinition.GetMinId(stageId);
	}

	public double GetMutatorIncreaseTime()
	{
		// The offline-hours window is spread over the egg's max steps, but never fewer than
		// MutatorMaxCountBase. For example, 28800 s with 6 steps and a base of 10 gives 2880 s.
		return Definitions.Config.MaxOfflineHours * 60 * 60 / Math.Max(StageHelper.GetMutatorMaxSteps(EggEntityId), Definitions.Config.MutatorMaxCountBase);
	}

    /// <summary>
    /// Each held entity adds its generation rate, so duplicate ids count once per copy.
    /// </summary>
    public void RecalculateCoinsPerSec(bool isBonusDoubleIncomeActive)
    {
        PlayerCoinsPerSec = 0;
        foreach(int entityId in StageInstanceData.EntityIds)
        {
            PlayerCoinsPerSec += _StageHelper.GetCoinsGenerate(entityId, isBonusDoubleIncomeActive);
        }
    }

	public bool CanSpawnNewEntity(int playerLevel)
	{
		// Spawning is allowed while the held count is below the current level's character limit.
		return StageInstanceData.EntityIds.Count < Definitions.Player.GetByLevel(playerLevel).characters;
	}

    public bool CanMerge()
    {
		foreach(int entityId in StageInstanceData.EntityIds)
		{
			if(CanMerge(entityId))
			{
				return true;
			}
		}

		return false;
    }

    public bool CanMerge(int entityId)
    {
		// The stage's top entity can't merge further.
		if(entityId >= MaxEntityId)
		{
			return false;
		}

		// Stops as soon as a second copy is found; a single copy can't merge.
		int countOfEqualsId = 0;
		foreach(int entityIds in StageInstanceData.EntityIds)
		{
			if(entityIds == entityId)
			{
				countOfEqualsId++;
				if(countOfEqualsId >= 2)
				{
					return true;
				}
			}
		}

		return false;
	}

    public bool CanBuy()
    {
		// Only the DEFAULT stage can be bought past, and only when it isn't the last stage and its
		// max entity has been discovered.
		return Type == StageType.DEFAULT 
				&& Id < Definitions.Stages.GetMaxStage() 
				&& LatestEntityDiscovered >= StageEntitiesDefinition.GetMaxId(Id);
    }
}
