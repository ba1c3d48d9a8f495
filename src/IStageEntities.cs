/// <summary>
/// Maps stages to their entity id ranges, and maps entity ids to their stage, name and assets.
/// </summary>
public interface IStageEntities
{
    int GetMinId(int stageId);
    int GetMaxId(int stageId);
    int GetStageId(int entityId);
    string GetName(int entityId);
    string GetGraphics(int entityId);
    string GetPrefabName(int entityId);
}
