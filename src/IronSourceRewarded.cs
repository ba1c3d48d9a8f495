/*
 * Wraps IronSource SDK rewarded videos. Init stores the reward, failure and availability callbacks
 * with the settings and hooks the SDK's static rewarded events. The outcome of a shown video is
 * reported when it closes: the reward callback if the rewarded event arrived since Show, otherwise
 * the failure callback. Available mirrors the SDK availability event, and each such event notifies
 * the caller.
 */
using System;
using UnityEngine;

public class IronSourceRewarded
{
    public bool Available { get; private set; }
    private Action _onVideoRewarded;
    private Action _onVideoFailed;
    private Action _onAvailabilityChanged;
    private IronSourceSettings _settings;
    /// <summary>
    /// Set by the rewarded event, then read and cleared on close; Show also clears it so an old
    /// reward cannot carry into the next video.
    /// </summary>
    private bool _wasRewarded;

    public IronSourceRewarded()
    {

    }

    public void Init(Action onVideoRewarded, Action onVideoFailed, Action onAvailabilityChanged, IronSourceSettings settings)
    {
        _onVideoRewarded = onVideoRewarded;
        _onVideoFailed = onVideoFailed;
        _onAvailabilityChanged = onAvailabilityChanged;
        _settings = settings;

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    public bool Show()
    {
        // In the editor the reward is granted at once, with no SDK call, and true is returned.
        if (Application.isEditor)
        {
            _onVideoRewarded();
            return true;
        }
        else if (!Available)
        {
            _onVideoFailed();
            return false;
        }

        // Only iOS stops the music here, and nothing in this class restarts it.
        if (MainApp.Platform == MainApp.PLATFORM.IOS)
        {
            MainApp.StopMusic();
        }

        _wasRewarded = false;
        IronSource.Agent.showRewardedVideo();

        return true;
    }

    private void RewardedVideoAdOpenedEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceRewarded.RewardedVideoAdOpenedEvent");
    }

    private void RewardedVideoAdClosedEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceRewarded.RewardedVideoAdClosedEvent");

        // For example, a rewarded event followed by a close grants the reward; a close with no
        // rewarded event reports failure.
        if (_wasRewarded)
            _onVideoRewarded();
        else
            _onVideoFailed();
        _wasRewarded = false;
    }

    private void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceRewarded.RewardedVideoAvailabilityChangedEvent " + available);

        Available = available;
        _onAvailabilityChanged();
    }

    private void RewardedVideoAdStartedEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceRewarded.RewardedVideoAdStartedEvent");
    }

    private void RewardedVideoAdEndedEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceRewarded.RewardedVideoAdEndedEvent");
    }

    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceRewarded.RewardedVideoAdRewardedEvent " + placement);

        _wasRewarded = true;
    }

    private void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceRewarded.RewardedVideoAdShowFailedEvent " + error);

        // A failed show reports failure directly, without waiting for a close event.
        _onVideoFailed();
    }

}
