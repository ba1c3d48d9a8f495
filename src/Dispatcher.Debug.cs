/*
 * Debug cheats that act directly on the shared Model. They can jump a stage to its next era,
 * unlock the next entity, spawn bonuses, grant coins, grow the mutator buffer, shift the server
 * clock and flip the character-definition flag.
 */
using System;


internal class DebugCommands : IDebugCommands
{
	private readonly Model Model;

	public DebugCommands(Model model)
	{
		this.Model = model;
	}

	public double GetAutoMutatorIncreaseDelta(StageType stageType)
	{
		// Gives the seconds left until the next automatic mutator increase: the stage's increase
		// delta minus the time since the last increase. With delta 600 and the last increase 450 s
		// ago it returns 150, and the value goes negative once the increase is overdue.
		return Model._GameData._GetStage(stageType).AutoMutatorIncreaseTimeDelta - (ServerTime.GetTimestamp() - Model._GameData._GetStage(stageType).LastMutatorIncreaseTimestamp);
	}

	public void SetEra(StageType stageType)
	{
		Model.SetStage(stageType, Model._GameData._GetStage(stageType).Id + 1);
		Model._Actions.DispatchNewEraStarted();
	}

	public void NextEntity(StageType stageType)
	{
		// The next id is clamped to the stage's max entity id, so repeated calls stop at the last
		// entity.
		int id = Math.Min(Model.GameData.GetStage(stageType).LatestEntityDiscovered + 1, Model._GameData._GetStage(stageType)._MaxEntityId);
		Model.AddEntity(Model._GameData._GetStage(stageType), id, false, true);
	}

	public void SpawnBonusEntity(StageType stageType, EntityType bonusType)
	{
		Model.SpawnBonusEntity(Model._GameData._GetStage(stageType), bonusType);
	}

    public void AddCoins()
    {
		Model.AddCoins(Model.GameData.PlayerCoins * 1.5f);
		MainApp.ViewModel.ForceCoinsRefresh();
    }

    public void AddMutatorBuffer(StageType stageType, int value)
    {
		StageData stageData = Model._GameData._GetStage(stageType);
		stageData.StageInstanceData.MutatorBufferSize += value;
		if(value > 0)
		{
			stageData.StageInstanceData.LastMutatorIncreaseTimestamp = ServerTime.GetTimestamp();
		}
		
		// The step price is rebuilt as lifetime total coins divided by the buffer, only when the
		// buffer holds at least 2. For example, 10000 total and a buffer of 4 gives 2500.
		if(stageData.MutatorBufferSize >= 2)
		{
			stageData._MutatorStepPrice = Model.GameData.StatTotalCoins / stageData.MutatorBufferSize;
		}
    }

    public void AddTime(double value)
    {
		ServerTime.TimeOffset += value;
		// Copies the new offset into ProgressData.TimeOffset so the shifted clock is kept with the
		// progress.
		Model.GameData.TimeOffset = ServerTime.TimeOffset;
    }

	public void ToggleNewDefinitions()
	{
		// Any value other than -1, including 0, switches to -1, and -1 switches to 1.
		if(Model.GameData.UseNewCharacterDefinition == -1)
		{
			Model._GameData.ProgressData.UseNewCharacterDefinition = 1;
		}
		else
		{
			Model._GameData.ProgressData.UseNewCharacterDefinition = -1;
		}
	}
}
