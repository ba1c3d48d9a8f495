/*
 * Serializable data warehouse settings: on or off, the endpoint, the login and verbose logging.
 */
using System;

[Serializable]
public struct DWHSettings
{
    public bool Enabled;
    public string UrlEndpoint;
    public string Name;
    public string Password;
    public bool Verbose;
}
