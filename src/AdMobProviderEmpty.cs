/*
 * Implements the ads provider contract with no ads: both availability flags are always false, both
 * show calls return false without running their callbacks, and the banner, update, init and pause
 * calls do nothing.
 */
using System;
using UnityEngine;

public class AdMobProviderEmpty : IAdsServiceProvider
{
    public Action OnRewardedAvailabilityChangedEvent { get; set; }
    public bool RewardedAvailable => false;
    public bool InterstitialAvailable => false;

    public bool ShowRewarded(string name, Action onRewarded, Action onFailed)
    {
        return false;
    }

    public bool ShowInterstitial(string name, Action onClosed)
    {
        return false;
    }

    public void LoadBanner() { }
    public void ShowBanner() { }
    public void HideBanner() { }
    public void Update() { }
    public void Init(GameObject gameObject) { }

    public void OnApplicationPause(bool isPaused) { }
}
