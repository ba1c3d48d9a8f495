/// <summary>
/// Applies event-stage rules backed by EventCharacters. Merging never changes the stage and always
/// returns true. Coin output and mutator steps come from the active event's per-entity values, and
/// are 0 when no event is active. The constructor stores itself as the static instance used for
/// event stages.
/// </summary>
internal class StageHelperEvent : IStageHelper {
    public static StageHelperEvent instance;
    private readonly Model Model;

    public StageHelperEvent(Model model) {
        instance = this;
        this.Model = model;
    }

    public IStageEntities GetStageEntitiesDefinition() {
        return Definitions.EventCharacters;
    }

    public bool CommandMerge(EntityInstance entityInstance) {
        return true;
    }

    public double GetCoinsGenerate(int entityId, bool isBonusActive) {
        return Model._GameData._ActiveEvent != null
            ? Model._GameData._ActiveEvent.GetEventEntityValue(entityId).CoinsGenerate * (isBonusActive ? 2 : 1)
            : 0;
    }

    public int GetMutatorMaxSteps(int entityId) {
        return Model._GameData._ActiveEvent != null
            ? Model._GameData._ActiveEvent.GetEventEntityValue(entityId).MutatorMaxSteps
            : 0;
    }
}
