// Stand-in for ironSource's IronSourceEvents (ironSource SDK): raises the SDK's static ad events from its Update, a frame after their cause.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdClosedEvent;

    private static readonly Queue<KeyValuePair<int, Action>> pending = new Queue<KeyValuePair<int, Action>>();

    internal static void Enqueue(Action raise)
    {
        pending.Enqueue(new KeyValuePair<int, Action>(Engine.FrameCount, raise));
    }

    private void Update()
    {
        // Only actions queued on an earlier frame run, so every event arrives at least one frame
        // after the call that caused it.
        while (pending.Count > 0 && pending.Peek().Key < Engine.FrameCount)
            pending.Dequeue().Value();
    }

    internal static void RaiseRewardedVideoAvailabilityChanged(bool available)
    {
        onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    }

    /// <summary>
    /// The whole video, from opened to closed, is raised in one Update here, where the SDK spreads
    /// these events over the video's play.
    /// </summary>
    internal static void RaiseRewardedVideoShown(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        if (placement != null)
        {
            onRewardedVideoAdEndedEvent?.Invoke();
            onRewardedVideoAdRewardedEvent?.Invoke(placement);
        }
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void RaiseRewardedVideoShowFailed(IronSourceError error)
    {
        onRewardedVideoAdShowFailedEvent?.Invoke(error);
    }

    internal static void RaiseInterstitialAdReady()
    {
        onInterstitialAdReadyEvent?.Invoke();
    }

    internal static void RaiseInterstitialAdLoadFailed(IronSourceError error)
    {
        onInterstitialAdLoadFailedEvent?.Invoke(error);
    }

    internal static void RaiseInterstitialShown()
    {
        onInterstitialAdOpenedEvent?.Invoke();
        onInterstitialAdShowSucceededEvent?.Invoke();
        onInterstitialAdClosedEvent?.Invoke();
    }

    internal static void RaiseInterstitialAdShowFailed(IronSourceError error)
    {
        onInterstitialAdShowFailedEvent?.Invoke(error);
    }
}
