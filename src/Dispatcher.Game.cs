/*
 * Turns player actions into changes on the Model's progress and stage data, reporting them through
 * Model._Actions dispatch calls. Egg spawns entities or starts and uses the boost. Mutator spends
 * coins to advance a stage's egg entity and, on evolution, auto-merges and upgrades lower entities
 * through EntityTapMerge. The bonus, era, offline-coin and reward handlers adjust coins,
 * timestamps and counters. Many commands set InvalidateCoinsRecalculate so coin rates are rebuilt
 * later. Several recompute the mutator step price as lifetime total coins over the buffer size.
 */
using System;
using System.Collections.Generic;


internal class Commands : ICommands
{
	private readonly Model Model;

	public Commands(Model model)
	{
		this.Model = model;
	}

    public void Audio(bool value)
    {
		Model._GameData.ProgressData.MusicOn = value;
    }

	public void Language(string value)
	{
		Model._GameData.ProgressData.Language = value;
		Model._Actions.DispatchLanguageChanged();
	}

    /// <summary>
    /// Returns true when something happened that needs a coins refresh, and false when the tap
    /// changed nothing.
    /// </summary>
    public bool Egg(StageType stageType)
	{
		bool isNeedToRefreshCoins = false;
		StageData stageData = Model._GameData._GetStage(stageType);
		double timestamp = ServerTime.GetTimestamp();

		// Branches are checked in priority order. An active boost spawns EvolutionBoostFish
		// entities, but only once per EvolutionBoostGeneratesEach seconds, so taps inside that
		// window do nothing. Otherwise a ready boost is started. Otherwise one normal spawn
		// happens if the stage is below the level's entity limit.
		if(MainApp.Model.GameData.IsBonusBoostActive)
		{
			if(timestamp - Model._GameData.LastBonusBoostTapTimestamp >= Definitions.Config.EvolutionBoostGeneratesEach)
			{
				Model._GameData.LastBonusBoostTapTimestamp = timestamp;

				for(int i = 0; i < Definitions.Config.EvolutionBoostFish; i++)
				{
					Model.SpawnNewEntityFromTapEgg(stageData, false);
					isNeedToRefreshCoins = true;
				}
			}
		}
		else
		if(MainApp.Model.GameData.IsBonusBoostReady)
		{
			// Clearing the ready flag and setting a start timestamp above zero is what makes
			// IsBonusBoostActive true on the next tap.
			Model._GameData.BonusBoostIsReady = false;
			Model._GameData.BonusBoostStartTimestamp = timestamp;
			isNeedToRefreshCoins = true;
		}
		else if(stageData.CanSpawnNewEntity(Model.GameData.PlayerLevel))
		{
			Model.SpawnNewEntityFromTapEgg(stageData, false);
			isNeedToRefreshCoins = true;
		}

		return isNeedToRefreshCoins;
	}

	public void Mutator(StageType stageType)
	{
		StageData stageData = Model._GameData._GetStage(stageType);
		// Once the egg entity reaches the stage's max id there is nothing left to evolve into, so
		// no coins are spent.
		if(stageData.StageInstanceData.EggEntityId >= stageData.StageEntitiesDefinition.GetMaxId(stageData.StageInstanceData.Id))
		{
			//	Last CHARACTER, can't be increased
			return;
		}

		double price = stageData.MutatorStepPrice;
		// The purchase needs the balance to cover the current step price; otherwise the whole
		// command is a no-op.
		if(price <= Model._GameData.PlayerCoins)
		{
			ProgressStageData progressStageData = Model._GameData.ProgressData.GetStageInstanceData(stageData.StageInstanceData.Type);

			Model.AddCoins(-price);
			progressStageData.MutatorValue++;

			// The buffer shrinks by one per purchase but is never pushed below 1 here.
			if(progressStageData.MutatorBufferSize > 1)
			{
				progressStageData.MutatorBufferSize--;
			}

			// Evolution happens when the purchased steps reach the max steps defined for the
			// current egg entity.
			if(progressStageData.MutatorValue >= stageData.StageHelper.GetMutatorMaxSteps(stageData.StageInstanceData.EggEntityId))
			{
				progressStageData.EggEntityId++;

				Model._Actions.DispatchMutatorEvolved();

				// Candidates are gathered first because EntityTapMerge removes from EntityIds, and
				// changing a List during its own foreach throws.
				var ids = new List<int>();
				foreach(int entityId in progressStageData.EntityIds)
				{
					if(entityId < progressStageData.EggEntityId)
					{
						if(stageData.CanMerge(entityId))
						{
							ids.Add(entityId);
						}
					}
				}

				foreach(var id in ids)
				{
					// CanMerge is checked again because earlier merges use up pairs. With ids
					// [2,2,2] the list holds 2 three times, but after the first merge only one 2
					// remains, so the later entries are skipped.
					if(stageData.CanMerge(id))
					{
						EntityTapMerge(stageData.CreateEntityInstance(id, EntityType.DEFAULT, true));
						Model._Actions.DispatchEntityAutoMerged(id);
					}
				}


				// Every entity still below the new egg id is upgraded in place to the egg id, and
				// each change is dispatched with its old and new id.
				for(int i = 0; i < progressStageData.EntityIds.Count; i++)
				{
					if(progressStageData.EntityIds[i] < progressStageData.EggEntityId)
					{
						int oldEntityId = progressStageData.EntityIds[i];
						progressStageData.EntityIds[i] = progressStageData.EggEntityId;

						Model._Actions.DispatchEntityChanged(progressStageData.Type, oldEntityId, progressStageData.EggEntityId);
					}
				}

				// The discovery record only moves forward. On the event stage it also updates the
				// active event, and reaching the event's max character id marks the event
				// completed with the current default stage id.
				if(stageData.LatestEntityDiscovered < progressStageData.EggEntityId)
				{
					stageData._LatestEntityDiscovered = progressStageData.EggEntityId;

					if(stageData.Type == StageType.EVENT)
					{
						Model._GameData._ActiveEvent._LatestEntityDiscovered = progressStageData.EggEntityId;
					}

					Model._Actions.DispatchNewEntityDiscovered();

					if(stageData.Type == StageType.EVENT && progressStageData.EggEntityId >= Definitions.EventCharacters.GetMaxId(stageData.Id))
					{
						Model._GameData._ActiveEvent._CompletedInStage = Model._GameData.GetStage(StageType.DEFAULT).Id;
						Model._Actions.DispatchEventCompleted(stageData.Id);
					}
				}

				// Resets for the new egg entity: a new auto-increase interval, a zero step counter
				// and a buffer refilled to the new egg's max steps.
				stageData._AutoMutatorIncreaseTimeDelta = stageData.GetMutatorIncreaseTime();

				progressStageData.MutatorValue = 0;
				progressStageData.MutatorBufferSize = stageData.StageHelper.GetMutatorMaxSteps(progressStageData.EggEntityId);

				Model._GameData.InvalidateCoinsRecalculate = true;
			}

			// For example, 9000 total coins and a buffer of 3 make the next step cost 3000. With a
			// buffer below 2 the old price stays.
			if(stageData.MutatorBufferSize >= 2)
			{
				stageData._MutatorStepPrice = Model.GameData.StatTotalCoins / progressStageData.MutatorBufferSize;
			}
		}
	}

	/// <summary>
	/// A merge needs at least two entities of this id below the stage max; otherwise None is
	/// returned and nothing changes.
	/// </summary>
	public EntityTapCommandResult EntityTapMerge(EntityInstance entityInstance)
	{
		StageData stageData = Model._GameData._GetStage(entityInstance.StageType);
		if(stageData.CanMerge(entityInstance.Id))
		{
			//	Increase Player XP, and Level if can
			Model._GameData.ProgressData.PlayerXp++;
			Model._GameData.ProgressData.MergeEntityCounter++;

			if(entityInstance.StageType == StageType.EVENT)
			{
				Model._GameData._StatEventMergeEntityCounter++;
			}

			// On reaching the XP cap the player levels up and XP restarts at 0 if the next level
			// is defined. At the top level XP is held at the cap instead.
			if(Model._GameData.PlayerXp >= Model._GameData.PlayerMaxXp)
			{
				if(Definitions.Player.Exists(Model._GameData.PlayerLevel + 1))
				{
					Model._GameData.ProgressData.PlayerLevel++;
					Model._GameData.ProgressData.PlayerXp = 0;
					Model._GameData.PlayerMaxXp = Definitions.Player.GetByLevel(Model._GameData.PlayerLevel).xp;
				}
				else
				{
					Model._GameData.ProgressData.PlayerXp = Model._GameData.PlayerMaxXp;
				}
			}


			//	Remove MUST
			Model._GameData.ProgressData.GetStageInstanceData(entityInstance.StageType).EntityIds.Remove(entityInstance.Id);
			// Together with the call just before it, this takes out both entities of the merged
			// pair, since List.Remove drops only the first match per call.
			Model._GameData.ProgressData.GetStageInstanceData(entityInstance.StageType).EntityIds.Remove(entityInstance.Id);

			Model._GameData.InvalidateCoinsRecalculate = true;

			if(entityInstance.StageHelper.CommandMerge(entityInstance))
			{
				//	Add MUST
				int id = entityInstance.Id + 1;
				// The merged result is the next id, clamped to the stage's MaxEntityId.
				Model.AddEntity(stageData, Math.Min(id, stageData.MaxEntityId), true, false);
				return EntityTapCommandResult.Merge;
			}
		}

		return EntityTapCommandResult.None;
	}

	public EntityTapCommandResult EntityTapCoins(EntityInstance entityInstance)
	{
		StageData stageData = Model._GameData._GetStage(entityInstance.StageType);
		// Each tap pays a fraction of a mutator step. For example, a step price of 500 with
		// FishTapsToNextMutatorStep 10 pays 50 per tap.
		Model.AddCoins(stageData.MutatorStepPrice / Definitions.Config.FishTapsToNextMutatorStep);

		return EntityTapCommandResult.Coins;
	}

    public void BonusSpecial(StageType stageType, int targetEntityId, bool rewarded)
	{
		StageData stageData = Model._GameData._GetStage(stageType);

		// Only a rewarded outcome adds the target entity and counts the video. Either way the next
		// SPECIAL bonus is scheduled and the current one is withdrawn.
		if(rewarded)
		{
			Model.AddEntity(stageData, targetEntityId, true, false);

			//	Гулять видос можно 1 раз вначале, после разрешаем сразу ускорения
			Model._GameData.ProgressData.RewardedVideoCounter++;
		}

		Model.SetNextTimestampForBonus(EntityType.SPECIAL);
		Model._GameData._BonusInstances.Remove(EntityType.SPECIAL);
	}

    public void BonusBoost(bool rewarded)
	{
		// The boost only becomes ready when the video was rewarded. Egg then starts it on the next
		// tap.
		Model._GameData.BonusBoostIsReady = rewarded;

		Model.SetNextTimestampForBonus(EntityType.BOOST);
		Model._GameData._BonusInstances.Remove(EntityType.BOOST);

		if(rewarded)
		{
			Model._GameData.ProgressData.RewardedVideoCounter++;
		}
	}

    public void BonusDoubleIncome(bool rewarded)
	{
		Model.SetNextTimestampForBonus(EntityType.DOUBLE_INCOME);
		Model._GameData._BonusInstances.Remove(EntityType.DOUBLE_INCOME);

		if(rewarded)
		{
			// A start timestamp above zero makes IsBonusDoubleIncomeActive true, and the coins
			// flag forces rates to be rebuilt with the bonus.
			Model._GameData.ProgressData.BonusDoubleIncomeStartTimestamp = ServerTime.GetTimestamp();
			Model._GameData.InvalidateCoinsRecalculate = true;

			Model._Actions.DispatchDoubleIncomeChanged();

			//	Гулять видос можно 1 раз вначале, после разрешаем сразу ускорения
			Model._GameData.ProgressData.RewardedVideoCounter++;
		}
	}

	public void BuyEra()
	{
		int nextId = Model._GameData._GetStage(StageType.DEFAULT).Id + 1;

		// The price comes from the current stage's definition (price_next_stage) and buys the
		// stage with the next id.
		double price = Definitions.Stages.GetByID(Model._GameData._GetStage(StageType.DEFAULT).Id).price_next_stage;
		if(price <= Model.GameData.PlayerCoins)
		{
			Model.AddCoins(-price);
			Model.SetStage(Model._GameData._GetStage(StageType.DEFAULT).Type, nextId);

			Model._Actions.DispatchNewEraStarted();
		}
	}
	
	public void ClaimOfflineCoins(bool doubleReward)
	{
		double timestamp = ServerTime.GetTimestamp();
		// For each stage, banked offline coins are paid, doubled when requested, and then cleared
		// so they can't be claimed twice.
		foreach(StageData stageData in Model._GameData._Stages)
		{
			Model.AddCoins(stageData.OfflineCoins * (doubleReward ? 2f : 1f));
			stageData.OfflineCoins = 0;

			double totalTime = timestamp - stageData.LastMutatorIncreaseTimestamp;
			// Whole mutator intervals elapsed since the last increase are granted to the buffer,
			// capped at the egg's max steps. For example, 3600 s with a 900 s interval gives 4; a
			// buffer of 2 becomes 6, then is capped to a max of 5.
			int count = (int)(totalTime / stageData.GetMutatorIncreaseTime());
			
			if(count > 0)
			{
				stageData.StageInstanceData.MutatorBufferSize += count;
				stageData.StageInstanceData.LastMutatorIncreaseTimestamp = ServerTime.GetTimestamp();

				int maxCount = stageData.StageHelper.GetMutatorMaxSteps(stageData.EggEntityId);

				if(stageData.StageInstanceData.MutatorBufferSize > maxCount)
				{
					stageData.StageInstanceData.MutatorBufferSize = maxCount;
				}
			}
			
			if(stageData.MutatorBufferSize >= 2)
			{
				stageData._MutatorStepPrice = Model.GameData.StatTotalCoins / stageData.MutatorBufferSize;
			}
		}

		// Records when coins were last settled and marks the offline reward as confirmed.
		Model._GameData.ProgressData.LastCoinsTimestamp = timestamp;
		Model._GameData._OfflineCoinsConfirmed = true;
		Model._GameData.InvalidateCoinsRecalculate = true;
	}

	public void RateApp(bool rated)
	{
		// RateApp counts declined prompts; -1 means the prompt is never shown again.
		if(rated)
		{
			Model._GameData.ProgressData.RateApp = -1;
		}
		else
		{
			// состояние продвижения
			Model._GameData.ProgressData.RateApp++;
			if(Model._GameData.ProgressData.RateApp >= Definitions.Config.RateAttempts)
			{
				Model._GameData.ProgressData.RateApp = -1; // никогда не спрашивать
			}
		}
	}

	public void ClaimNewFishReward(StageType stageType, bool video)
	{
		// The reward is the stage's step price times a config factor, with a separate factor when
		// a video was watched.
		double coinsEarned = (video) ? Model.GameData.GetStage(stageType).MutatorStepPrice * Definitions.Config.NewFishWithVideoStepKoefReward : Model.GameData.GetStage(stageType).MutatorStepPrice * Definitions.Config.NewFishStepKoefReward;
		Model.AddCoins(coinsEarned);
	}
	
	public void GDPR(int value)
	{
		Model._GameData.ProgressData.GDPR = value;
	}
}
