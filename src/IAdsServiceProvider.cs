/*
 * Ad service the game calls: it shows rewarded and interstitial ads by name with completion
 * callbacks and controls banners. It also takes the host GameObject, the app pause state and
 * per-frame updates.
 */
using System;
using UnityEngine;
using Object = System.Object;

public interface IAdsServiceProvider
{
    Action OnRewardedAvailabilityChangedEvent { get; set; }
    bool RewardedAvailable { get; }
    bool ShowRewarded(string name, Action onRewarded, Action onFailed);
    
    bool InterstitialAvailable { get; }
    bool ShowInterstitial(string name, Action onClosed);
    
    void LoadBanner();
    void ShowBanner();
    void HideBanner();
    void OnApplicationPause(bool value);
    void Init(GameObject gameObject);
    void Update();
}
