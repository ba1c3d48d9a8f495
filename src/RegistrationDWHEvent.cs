/*
 * Registration event for a new player. It records registration time, client version, store
 * platform, device and login types, user type and language, plus country and IP from ipInfo when
 * they are available.
 */
using System;

public class RegistrationDWHEvent : BaseDWHEvent
{
    public RegistrationDWHEvent(IpInfo ipInfo) : base("registration")
    {
        SetDataField("register_time", DateTime.UtcNow);
        SetDataField("app_version_client", UnityEngine.Application.version);
        // MainApp.AppStore maps to google_play, apple_appstore or amazon; any other value stays
        // unknown.
        string platform = "unknown";
        switch (MainApp.AppStore)
        {
            case MainApp.APPSTORE.GOOGLE:
                platform = "google_play";
                break;
            case MainApp.APPSTORE.APPLE:
                platform = "apple_appstore";
                break;
            case MainApp.APPSTORE.AMAZON:
                platform = "amazon";
                break;
            default:
                break;
        }
        SetDataField("platform", platform);
        SetDataField("device", "mobile");
        SetDataField("login_type", "guest");
        SetDataField("user_type", "user");
        SetDataField("language", UnityEngine.Application.systemLanguage);

        // Country and register_ip are written only when ipInfo is loaded and the value is
        // non-empty; otherwise the fields are absent rather than blank.
        if (ipInfo.loaded)
        {
            if (!String.IsNullOrEmpty(ipInfo.country_code))
            {
                SetDataField("country", ipInfo.country_code);
            }
            if (!String.IsNullOrEmpty(ipInfo.ip))
            {
                SetDataField("register_ip", ipInfo.ip);
            }
        }
    }
}
