/// <summary>
/// One step of an ad's lifecycle: action, elapsed time, placement and rewarded flag, plus message
/// only when errorMsg is non-null.
/// </summary>
public class VideoAdDWHEvent : BaseDWHEvent
{
    public VideoAdDWHEvent(string action, double time, string placement, bool rewarded, string errorMsg = null) : base("video_ad")
    {
        SetDataField("action", action);
        SetDataField("time", time);
        SetDataField("placement", placement);
        SetDataField("rewarded", rewarded);
        if (errorMsg != null)
            SetDataField("message", errorMsg);
    }
}
