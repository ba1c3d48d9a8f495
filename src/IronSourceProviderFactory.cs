/// <summary>
/// Builds the ironSource-backed provider; each call constructs a new one, which calls the SDK's
/// init again.
/// </summary>
public static class IronSourceProviderFactory
{
    public static IAdsServiceProvider CreateInstance()
    {
        return new IronSourceProvider();
    }
}
