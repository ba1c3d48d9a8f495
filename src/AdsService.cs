/*
 * MonoBehaviour front for ad display. At Start it picks a provider through a factory based on the
 * Service field and initializes it on its own GameObject. It forwards rewarded-availability
 * changes to its own event, applies the stored banner visibility and loads a banner. When no
 * provider exists, the Show methods invoke the failure or close callback instead.
 */
using System;
using UnityEngine;

public class AdsService : MonoBehaviour
{
    /// <summary>
    /// Read only by Init during Start, so changing it afterwards does not switch providers.
    /// </summary>
    public AdService Service = AdService.AdMob;
    public Action OnRewardedLoadedChangedEvent; 
    private IAdsServiceProvider _adsServiceProvider;
    private AdService _bannerService;
    private bool _bannerVisible;

    private void Start()
    {
        Init();
        LoadBanner();
    }

    private void Init()
    {
        if (Service == AdService.AdMob)
        {
            _adsServiceProvider = AdMobProviderFactory.CreateInstance();
        }
        else if (Service == AdService.IronSource)
        {
            _adsServiceProvider = IronSourceProviderFactory.CreateInstance();
        }
        
        _adsServiceProvider.Init(gameObject);
        _adsServiceProvider.OnRewardedAvailabilityChangedEvent += OnRewardedLoadedChanged;
        
        // _bannerVisible is false until ShowBanner is called, so this normally hides the banner
        // before Start calls LoadBanner.
        InvalidateBannerVisibility();
    }

    public bool IsRewardedLoaded()
    {
        return _adsServiceProvider.RewardedAvailable;
    }

    public bool IsInterstitialLoaded()
    {
        return _adsServiceProvider.InterstitialAvailable;
    }

    public void ShowRewarded(string dwhName, Action onVideoRewarded, Action onVideoFailed)
    {
        if (_adsServiceProvider != null)
        {
            _adsServiceProvider.ShowRewarded(dwhName, onVideoRewarded, onVideoFailed);
        }
        else
        {
            // With no provider there is no ad, so the failure callback runs synchronously and the
            // caller is never left waiting.
            onVideoFailed();
        }
    }

    public void ShowInterstitial(string dwhName, Action onClosed)
    {
        if (_adsServiceProvider != null)
        {
            _adsServiceProvider.ShowInterstitial(dwhName, onClosed);
        }
        else
        {
            onClosed();
        }
    }

    public void LoadBanner()
    {
        if (_adsServiceProvider != null)
        {
            _adsServiceProvider.LoadBanner();
        }
    }

    public void ShowBanner()
    {
        // The flag is kept even without a provider, so a ShowBanner issued before Start takes
        // effect when Init calls InvalidateBannerVisibility.
        _bannerVisible = true;
        InvalidateBannerVisibility();
    }

    public void HideBanner()
    {
        _bannerVisible = false;
        InvalidateBannerVisibility();
    }

    private void InvalidateBannerVisibility()
    {
        if (_adsServiceProvider != null)
        {
            if (_bannerVisible)
            {
                _adsServiceProvider.ShowBanner();
            }
            else
            {
                _adsServiceProvider.HideBanner();
            }
        }
    }

    private void OnRewardedLoadedChanged()
    {
        if (OnRewardedLoadedChangedEvent != null)
            OnRewardedLoadedChangedEvent();
    }

    public void Update()
    {
        if (_adsServiceProvider != null) _adsServiceProvider.Update();
    }

    public void OnApplicationPause(bool isPaused)
    {
        if (_adsServiceProvider != null)
        {
            _adsServiceProvider.OnApplicationPause(isPaused);
        }
    }
}
