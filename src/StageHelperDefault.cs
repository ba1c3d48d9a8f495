/// <summary>
/// Applies default-stage rules backed by the Character table. Merging into a later, existing era
/// moves the stage there and zeroes the player's coins before returning false; for example, merging
/// id 9 of era 1 where id 10 is era 2 advances to era 2. Any other merge returns true. Coin output
/// and mutator limits come from each character's row, and the constructor publishes itself as the
/// static instance used for default stages.
/// </summary>
internal class StageHelperDefault : IStageHelper {
    public static StageHelperDefault instance;
    private readonly Model Model;

    public StageHelperDefault(Model model) {
        instance = this;
        this.Model = model;
    }

    public IStageEntities GetStageEntitiesDefinition() {
        return Definitions.Character;
    }

    public bool CommandMerge(EntityInstance entityInstance) {
        var nextEra = Definitions.Character.GetByID(entityInstance.Id + 1).era;
        if (nextEra > entityInstance.StageId && nextEra <= Definitions.Stages.GetMaxStage()) {
            Model.SetStage(entityInstance.StageType, nextEra);
            Model.AddCoins(-Model.GameData.PlayerCoins);
            return false;
        }

        return true;
    }

    public double GetCoinsGenerate(int entityId, bool isBonusActive) {
        return Definitions.Character.GetByID(entityId).coins_generate * (isBonusActive ? 2 : 1);
    }

    public int GetMutatorMaxSteps(int entityId) {
        return Definitions.Character.GetByID(entityId).mutator_max_steps_count;
    }
}
