/*
 * Device-capability event sent by TrackInitialEvents: it records the OS family and version, screen
 * width and height in pixels, screen dpi and system language, all read at construction.
 */
using UnityEngine;

public class CapabilitiesDWHEvent : BaseDWHEvent
{
    public CapabilitiesDWHEvent() : base("capabilities")
    {
        SetDataField("os", SystemInfo.operatingSystemFamily);
        SetDataField("os_version", SystemInfo.operatingSystem);
        SetDataField("resolution_x", Screen.width);
        SetDataField("resolution_y", Screen.height);
        SetDataField("dpi", Screen.dpi);
        SetDataField("language", Application.systemLanguage);
    }
}
