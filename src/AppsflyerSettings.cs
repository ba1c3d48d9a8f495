/*
 * Serializable AppsFlyer settings: the developer key and debug logging.
 */
using System;

[Serializable]
public struct AppsflyerSettings
{
    public string DeveloperKey;
    public bool DetailedLogging;
}
