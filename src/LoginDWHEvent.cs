/// <summary>
/// Login event sent by TrackInitialEvents. It records client version, store platform with the same
/// mapping as registration (google_play, apple_appstore, amazon, otherwise unknown), device mobile
/// and login type guest.
/// </summary>
public class LoginDWHEvent : BaseDWHEvent
{
    public LoginDWHEvent() : base("login")
    {
        SetDataField("app_version_client", UnityEngine.Application.version);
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
    }
}
