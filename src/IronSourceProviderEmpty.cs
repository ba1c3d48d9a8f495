/*
 * A do-nothing ads provider. Both availability flags are always false, and both Show methods
 * return false without calling the supplied callbacks. Banner, pause, Init and Update calls are
 * ignored, and the availability event is stored but never raised.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class IronSourceProviderEmpty : IAdsServiceProvider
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

    public void LoadBanner()
    {
    }

    public void ShowBanner()
    {
    }

    public void HideBanner()
    {
    }

    public void OnApplicationPause(bool isPaused)
    {
    }

    public void Init(GameObject gameObject)
    {
    }

    public void Update()
    {
    }
}
