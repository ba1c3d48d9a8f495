/*
 * Drives the ironSource SDK behind the ads-provider interface. The constructor starts the SDK from
 * IronSourceSettings and hands its private handlers to the IronSourceRewarded and
 * IronSourceInterstitial helpers. ShowRewarded and ShowInterstitial store the caller's callbacks,
 * a placement name and a start time, then ask the helper to show. The helper later calls
 * OnRewardedOK, OnRewardedFailed or OnInterstitialClosed, which report a video_ad event and pass
 * control back to the caller. Banner and pause calls go straight to IronSource.Agent.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

public class IronSourceProvider : IAdsServiceProvider
{
    public System.Action OnRewardedAvailabilityChangedEvent { get; set; }
    public bool RewardedAvailable => _rewarded.Available;
    public bool InterstitialAvailable => _interstitial.Available;

    /// <summary>
    /// Callbacks for the ad now being shown; each completion handler clears them, so one Show call
    /// produces at most one callback.
    /// </summary>
    private Action _rewardedOk = null;
    private Action _rewardedFailed = null;
    private Action _interstitialClosed = null;

    private IronSourceSettings _settings;
    /// <summary>
    /// Placement name and request timestamp are shared by rewarded and interstitial shows; a new
    /// Show call overwrites both, so elapsed time counts from the latest request.
    /// </summary>
    private string _dwhName;
    private double _dwhTime;

    private IronSourceRewarded _rewarded;
    private IronSourceInterstitial _interstitial;


    public IronSourceProvider()
    {
        
        _settings = MainApp.GameSettingsData.ExternalServicesData.IronSourceSettings;

        IronSource.Agent.init(_settings.AppKey);
        IronSource.Agent.validateIntegration();
        IronSource.Agent.setAdaptersDebug(_settings.TestMode);

        _rewarded = new IronSourceRewarded();
        _rewarded.Init(OnRewardedOK, OnRewardedFailed, OnRewardedAvailabilityChanged, _settings);

        _interstitial = new IronSourceInterstitial();
        _interstitial.Init(OnInterstitialClosed, _settings);
    }


    public void Init(GameObject gameObject)
    {
        // Adds a child object carrying the IronSourceEvents component under the caller's
        // GameObject, so it lives and is destroyed together with that host.
        var eventsObject = new GameObject();
        eventsObject.AddComponent<IronSourceEvents>();
        eventsObject.transform.SetParent(gameObject.transform);
    }

    public void Update()
    {
    }

    private void OnRewardedOK()
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(OnRewardedOK)}");
        }
        
        DWHEvent("finished");

        // Both stored callbacks are dropped after either outcome, releasing the caller's delegates
        // until the next ShowRewarded.
        _rewardedOk.Invoke();
        _rewardedOk = null;
        _rewardedFailed = null;
    }

    private void OnRewardedFailed()
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(OnRewardedFailed)}");
        }
        
        DWHEvent("failed");

        _rewardedFailed.Invoke();
        _rewardedOk = null;
        _rewardedFailed = null;
    }

    private void OnRewardedAvailabilityChanged()
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(OnRewardedAvailabilityChanged)}");
        }
        
        if (OnRewardedAvailabilityChangedEvent != null)
            OnRewardedAvailabilityChangedEvent();
    }

    public bool ShowRewarded(string name, Action onRewarded, Action onFailed)
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(ShowRewarded)}");
        }
        _rewardedOk = onRewarded;
        _rewardedFailed = onFailed;
        _dwhName = name;
        // Start time for the elapsed value of later events: a request at timestamp 1000 followed
        // by finished at 1030 reports time 30, in ServerTime.GetTimestamp units.
        _dwhTime = ServerTime.GetTimestamp();
        DWHEvent("request");
        // The request event is sent before this call, even when the helper refuses the show and
        // false is returned.
        return _rewarded.Show();
    }
    
    public bool ShowInterstitial(string name, Action onClosed)
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(ShowInterstitial)}");
        }
        _interstitialClosed = onClosed;
        _dwhName = name;
        _dwhTime = ServerTime.GetTimestamp();
        DWHEvent("request");
        return _interstitial.Show();
    }

    private void OnInterstitialClosed()
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(OnInterstitialClosed)}");
        }
        
        DWHEvent("finished");

        // The callback runs only if a ShowInterstitial callback is pending, and is then cleared so
        // it runs at most once per show.
        if (_interstitialClosed != null)
        {
            _interstitialClosed.Invoke();
            _interstitialClosed = null;
        }
    }

    public void LoadBanner()
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(LoadBanner)}");
        }
        // Always asks for a standard-size banner at the bottom of the screen; showing and hiding
        // are separate calls.
        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.BOTTOM);
    }

    public void ShowBanner()
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(ShowBanner)}");
        }
        IronSource.Agent.displayBanner();
    }

    public void HideBanner()
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(HideBanner)}");
        }
        IronSource.Agent.hideBanner();
    }

    public void OnApplicationPause(bool isPaused)
    {
        if (_settings.Verbose)
        {
            UnityEngine.Debug.Log($"IronSourceService.{nameof(OnApplicationPause)}");
        }
        IronSource.Agent.onApplicationPause(isPaused);
    }

    private void DWHEvent(string action, string errorMsg = null)
    {
        var eventTime = ServerTime.GetTimestamp();
        // Elapsed time is now minus the last request time; rewarded is always sent as false, and
        // message is added only when errorMsg is non-null.
        ExternalServices.DWH.TrackEvent(new VideoAdDWHEvent(action, eventTime - _dwhTime, _dwhName, false, errorMsg));
    }
}
