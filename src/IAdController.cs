/*
 * Per-format ad controllers that share a loaded flag. Rewarded and banner controllers expose a
 * settable callback for changes in load state, and Show takes a name plus callbacks for the
 * result.
 */
using System;

public interface IAdController
{
    bool IsLoaded { get; }
}

public interface IRewardedAdController : IAdController
{
    Action OnVideoLoadedChanged { get; set; }
    bool IsLoading { get; }
    bool Show(string dwhName, Action onVideoRewarded, Action onVideoFailed);
}
public interface IInterstitialAdController : IAdController
{
    bool Show(string dwhName, Action onVideoEnded);
}
public interface IBannerlAdController : IAdController
{
    Action OnVideoLoadedChanged { get; set; }
}
