// Stand-in for the ironSource mediation SDK's IronSource.Agent: prints each call and fills ads unless $IRONSOURCE_NO_FILL=1; with $IRONSOURCE_NO_REWARD=1 a rewarded video is closed before its reward.
using System;

public class IronSource
{
    private const int NoFillCode = 1;

    private static readonly IronSource agent = new IronSource();

    private bool rewardedAvailable;
    private bool interstitialLoading;
    private bool interstitialReady;

    public static IronSource Agent
    {
        get { return agent; }
    }

    private static bool NoFill
    {
        get { return Environment.GetEnvironmentVariable("IRONSOURCE_NO_FILL") == "1"; }
    }

    private static bool NoReward
    {
        get { return Environment.GetEnvironmentVariable("IRONSOURCE_NO_REWARD") == "1"; }
    }

    /// <summary>
    /// Unlike the SDK, init here only prints the key and, on a later frame, reports rewarded video
    /// as available, or not when $IRONSOURCE_NO_FILL is 1.
    /// </summary>
    public void init(string appKey)
    {
        Console.WriteLine("IronSource.init " + appKey);
        bool available = !NoFill;
        IronSourceEvents.Enqueue(() =>
        {
            rewardedAvailable = available;
            IronSourceEvents.RaiseRewardedVideoAvailabilityChanged(available);
        });
    }

    public void validateIntegration()
    {
        Console.WriteLine("IronSource.validateIntegration");
    }

    public void setAdaptersDebug(bool enabled)
    {
        Console.WriteLine("IronSource.setAdaptersDebug " + enabled);
    }

    public void showRewardedVideo()
    {
        Console.WriteLine("IronSource.showRewardedVideo");
        if (!rewardedAvailable)
        {
            IronSourceEvents.Enqueue(() => IronSourceEvents.RaiseRewardedVideoShowFailed(new IronSourceError(NoFillCode, "no ad filled")));
            return;
        }
        var placement = NoReward ? null : new IronSourcePlacement("rewarded", "bonus", 1);
        IronSourceEvents.Enqueue(() => IronSourceEvents.RaiseRewardedVideoShown(placement));
    }

    public void loadInterstitial()
    {
        Console.WriteLine("IronSource.loadInterstitial");
        if (interstitialReady || interstitialLoading)
            return;
        interstitialLoading = true;
        bool fill = !NoFill;
        IronSourceEvents.Enqueue(() =>
        {
            interstitialLoading = false;
            interstitialReady = fill;
            if (fill)
                IronSourceEvents.RaiseInterstitialAdReady();
            else
                IronSourceEvents.RaiseInterstitialAdLoadFailed(new IronSourceError(NoFillCode, "no ad filled"));
        });
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void showInterstitial()
    {
        Console.WriteLine("IronSource.showInterstitial");
        if (!interstitialReady)
        {
            IronSourceEvents.Enqueue(() => IronSourceEvents.RaiseInterstitialAdShowFailed(new IronSourceError(NoFillCode, "no ad filled")));
            return;
        }
        interstitialReady = false;
        IronSourceEvents.Enqueue(IronSourceEvents.RaiseInterstitialShown);
    }

    /// <summary>
    /// The banner calls only print, so no banner is ever loaded or shown, unlike the SDK.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, Enum position)
    {
        Console.WriteLine($"IronSource.loadBanner {size} {position}");
    }

    public void displayBanner()
    {
        Console.WriteLine("IronSource.displayBanner");
    }

    public void hideBanner()
    {
        Console.WriteLine("IronSource.hideBanner");
    }

    public void onApplicationPause(bool isPaused)
    {
        Console.WriteLine("IronSource.onApplicationPause " + isPaused);
    }
}
