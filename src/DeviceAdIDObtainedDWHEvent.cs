/// <summary>
/// Records the device advertising id, always with id_type AAID, and whether ad tracking is
/// disabled.
/// </summary>
public class DeviceAdIDObtainedDWHEvent : BaseDWHEvent
{
    public DeviceAdIDObtainedDWHEvent(string deviceAdId, bool disabled) : base("device_ad_id_obtained")
    {
        SetDataField("device_ad_id", deviceAdId);
        SetDataField("id_type", "AAID");
        SetDataField("disabled", disabled);
    }
}
