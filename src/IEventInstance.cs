/// <summary>
/// Read-only view of a timed event: its id, end time and progress values.
/// </summary>
public interface IEventInstance
{
    int Id { get; }
    double End { get; }
    int DefaultStageEntityIdAtEventStart { get; }
    int CompletedInStage { get; }
    int LatestEntityDiscovered { get; }
}
