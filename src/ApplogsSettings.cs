/*
 * Serializable remote log settings: on or off, the endpoint, and the project and type sent with
 * each record.
 */
using System;

[Serializable]
public struct ApplogsSettings
{
    public bool Enabled;
    public string UrlEndpoint;
    public string Project;
    public string Type;
}
