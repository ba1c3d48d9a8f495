/*
 * Wraps the IronSource SDK interstitial ads. Init stores the settings and the close callback,
 * hooks the SDK's static interstitial events and starts a load. Available turns true on the ready
 * event and false on a load failure or before each reload. Closing and a failed show both reload
 * before running the close callback. Show asks the SDK directly whether an ad is ready.
 */
using System;

public class IronSourceInterstitial
{
    public bool Available { get; private set; }
    private Action _onClosed;
    private IronSourceSettings _settings;

    public IronSourceInterstitial()
    {

    }

    /// <summary>
    /// Call once before anything else: every handler reads _settings, and each call adds another
    /// set of event handlers.
    /// </summary>
    public void Init(Action onClosed, IronSourceSettings settings)
    {
        Available = false;
        _settings = settings;
        _onClosed = onClosed;

        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;

        Preload();
    }

    private void Preload()
    {
        // Marks the ad unavailable before requesting a new one, so Available stays false until the
        // ready event.
        SetAvailability(false);
        IronSource.Agent.loadInterstitial();
    }

    private void SetAvailability(bool value)
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.SetAvailability." + value);
        if (Available != value)
        {
            Available = value;
        }
    }

    private void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.InterstitialAdLoadFailedEvent " + error);
        SetAvailability(false);
    }

    private void InterstitialAdShowSucceededEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.InterstitialAdShowSucceededEvent");
    }

    private void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.InterstitialAdShowFailedEvent");

        // Reloading before the callback means the next ad is already requested when the caller
        // continues.
        Preload();
        _onClosed();
    }

    private void InterstitialAdClickedEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.InterstitialAdClickedEvent");
    }

    private void InterstitialAdClosedEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.InterstitialAdClosedEvent");

        Preload();
        _onClosed();
    }

    private void InterstitialAdReadyEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.InterstitialAdClosedEvent");

        SetAvailability(true);
    }

    private void InterstitialAdOpenedEvent()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.InterstitialAdOpenedEvent");
    }

    public bool Show()
    {
        if (_settings.Verbose)
            UnityEngine.Debug.Log("IronSourceInterstitial.Show");
        // Show checks the SDK rather than Available, and when nothing is ready it returns false
        // without calling the close callback.
        if (IronSource.Agent.isInterstitialReady())
        {
            if (_settings.Verbose)
                UnityEngine.Debug.Log("IronSourceInterstitial.Show2");
            IronSource.Agent.showInterstitial();
            return true;
        }

        return false;
    }
}
