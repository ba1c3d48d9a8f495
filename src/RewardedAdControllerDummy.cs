/*
 * Rewarded controller with no ads: Show always calls the failure callback, never the reward one,
 * and returns the constructor flag. IsLoaded reports that flag, IsLoading is always false, and
 * nothing here invokes OnVideoLoadedChanged.
 */
using System;

public class RewardedAdControllerDummy : IRewardedAdController
{
    private bool _defaultResult;

    public RewardedAdControllerDummy(bool defaultResult)
    {
        _defaultResult = defaultResult;
    }


    Action _OnVideoLoadedChanged;
    public Action OnVideoLoadedChanged { get { return _OnVideoLoadedChanged; } set { _OnVideoLoadedChanged = value; } }
    public bool IsLoading => false;

    public bool Show(string dwhName, Action onVideoRewarded, Action onVideoFailed)
    {
        onVideoFailed();

        return _defaultResult;
    }

    public bool IsLoaded => _defaultResult;
}
