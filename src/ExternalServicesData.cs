/*
 * Serializable settings of every external service, read from the game settings asset by the
 * services at their Start.
 */
using System;

[Serializable]
public struct ExternalServicesData
{
    public ApplogsSettings ApplogsSettings;
    public DWHSettings DWHSettings;
    public AppsflyerSettings AppsflyerSettings;
    public FacebookSettings FacebookSettings;
    public IronSourceSettings IronSourceSettings;
    public OneSignalSettings OneSignalSettings;
}
