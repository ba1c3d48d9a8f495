/*
 * Serializable AdMob configuration: flags, test devices, per-platform app ids, and named
 * placements for boosts, shop, special fish, coin interstitial and banner.
 */
using System;
using UnityEngine;

[Serializable] public struct AdMobSettings
{
    [Serializable]
    public struct AdMobPlacements
    {
        public string EvolutionBoost;
        public string Shop;
        public string SpecialFish;
        public string CoinsInterstitial;
        public string Banner;
    }

    public bool Enabled;
    public bool Verbose;
    public bool TestMode;
    public bool EnableTestDevices;
    public string[] TestDevices;
    public string AndroidAppId;
    public string IosAppId;
    [SerializeField]
    private AdMobPlacements PlacementsAndroid;
    [SerializeField]
    private AdMobPlacements PlacementsIOS;

    /// <summary>
    /// Returns the placement set of the platform the game is built for.
    /// </summary>
#if UNITY_IOS
    public AdMobPlacements Placements => PlacementsIOS;
#else
    public AdMobPlacements Placements => PlacementsAndroid;
#endif
    public string AppId
    {
        get
        {
            // In test mode a fixed test app id replaces the platform's app id.
            if (TestMode)
                return "ca-app-pub-3940256099942544~3347511713";

#if UNITY_IOS
            return IosAppId;
#else
            return AndroidAppId;
#endif
        }
    }
}
