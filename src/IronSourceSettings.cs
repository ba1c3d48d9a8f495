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
    /// Returns the Android placements on every platform.
    /// </summary>
    public IronSourcePlacements Placements => PlacementsAndroid;

    public string AppKey
    {
        get
        {
            // In test mode the key is "TEST" instead of a real key; otherwise the Android key is
            // used.
            if (TestMode)
                return "TEST";

            return AndroidAppKey;
        }
    }
}
