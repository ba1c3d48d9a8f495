/*
 * Ad provider contract: rewarded and interstitial controllers, banner load, show and hide, and a
 * per-frame Update.
 */
using UnityEngine;

public interface IAdMobProvider
{    
    IRewardedAdController RewardedAdController { get; }
    IInterstitialAdController InterstitialAdController { get; }

    void LoadBanner();   
    void ShowBanner();
    void HideBanner();
    void Update();
}
