/// <summary>
/// Per-stage helper for entity definitions, merging, coin generation rate and mutator step limits.
/// </summary>
public interface IStageHelper
{
    IStageEntities GetStageEntitiesDefinition();
    bool CommandMerge(EntityInstance entityInstance);
    double GetCoinsGenerate(int entityId, bool isBonusActive);
    int GetMutatorMaxSteps(int entityId);
}
