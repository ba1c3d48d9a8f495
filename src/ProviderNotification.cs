/// <summary>
/// Notification permission states and OneSignal push settings: on or off, verbose logging and the
/// app id.
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized,
}

[System.Serializable]
public struct OneSignalSettings
{
    public bool Enabled;
    public bool Verbose;
    public string AppId;
}
