/// <summary>
/// Returns a new AdMobProviderEmpty on every call, so callers get no ads.
/// </summary>
public static class AdMobProviderFactory
{
    public static IAdsServiceProvider CreateInstance()
    {
        return new AdMobProviderEmpty();
    }
}
