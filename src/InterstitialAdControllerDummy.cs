/*
 * Interstitial controller with no ads: Show runs the ended callback at once and returns the
 * constructor flag, which IsLoaded also reports.
 */
using System;

public class InterstitialAdControllerDummy : IInterstitialAdController
{
    private bool _defaultResult;

    public InterstitialAdControllerDummy(bool defaultResult)
    {
        _defaultResult = defaultResult;
    }

    public bool Show(string dwhName, Action onVideoEnded)
    {
        onVideoEnded();

        return _defaultResult;
    }

    public bool IsLoaded => _defaultResult;
}
