/// <summary>
/// Snapshot of game progress for the warehouse: latest discovered entity, coin balance, lifetime
/// earnings, and mutator entity, step, step price and buffer, each stored under a snake_case field.
/// </summary>
public class SyncDWHEvent : BaseDWHEvent
{
    public SyncDWHEvent(int latestEntityDiscovered, double coins, double totalEarned, 
        int mutatorEntity, int mutatorStep, int mutatorBuffer, double mutatorStepPrice) : base("sync")
    {
        SetDataField("latest_entity_discovered", latestEntityDiscovered);
        SetDataField("coins", coins);
        SetDataField("total_earned", totalEarned);
        SetDataField("mutator_entity", mutatorEntity);
        SetDataField("mutator_step", mutatorStep);
        SetDataField("mutator_step_price", mutatorStepPrice);
        SetDataField("mutator_buffer", mutatorBuffer);

    }
}
