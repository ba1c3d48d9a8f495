/*
 * Serializable ironSource configuration, read from game settings by the provider.
 */
using System;
using UnityEngine;

[Serializable]
public struct IronSourceSettings
{
    [Serializable] public struct IronSourcePlacements
    {
        public string Rewarded;
        public string Interstitial;
    }

    public bool Enabled;
    public bool Verbose;
    public bool TestMode;
    public bool EnableTestDevices;
    public string[] TestDevices;
    public string AndroidAppKey;
    public string IosAppKey;
    [SerializeField]
    private IronSourcePlacements PlacementsAndroid;
    [SerializeField]
    private IronSourcePlacements PlacementsIOS;

    /// <summary>
    /// Returns the placements of the platform the game is built for.
    /// </summary>
#if UNITY_IOS
    public IronSourcePlacements Placements => PlacementsIOS;
#else
    public IronSourcePlacements Placements => PlacementsAndroid;
#endif

    public string AppKey
    {
        get
        {
            // In test mode the key is "TEST" instead of a real key; otherwise the key of the
            // platform the game is built for is used.
            if (TestMode)
                return "TEST";

#if UNITY_IOS
            return IosAppKey;
#else
            return AndroidAppKey;
#endif
        }
    }
}
