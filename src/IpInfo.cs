/// <summary>
/// Serializable result of an IP geolocation lookup, with flags for whether the request finished and
/// whether it loaded.
/// </summary>
[System.Serializable]
public struct IpInfo
{
    public bool requestFinished;
    public bool loaded;
    public string city;
    public string state;
    public string country;
    public string country_code;
    public string continent;
    public string continent_code;
    public string ip;
}
