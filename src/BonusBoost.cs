/*
 * Boost egg. A tap locks the egg, then plays the egg animation either at once or after a rewarded
 * video. When the animation ends, the boost command is applied, video icons refresh, listeners are
 * notified and the egg is destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class BonusBoost : BonusBase
{
    private void Process()
    {
        ExternalServices.Facebook.LogEvent("BOOST_CLICKED");

        MainApp.Model.Commands.BonusBoost(true);

        MainApp.Game.RefreshVideoIcon();

        if (MainApp.ViewModel.OnBoostAnimationFinished != null) MainApp.ViewModel.OnBoostAnimationFinished();
        MainApp.PlaySound("audio/pop_egg_bubble_merge_fish");

        transform.DOKill();
        Destroy(gameObject);
    }

    private void OnVideoRewarded()
    {
        GetComponent<BonusEggAnimation>().Play(Process);
    }

    private void OnVideoFailed()
    {
        // On failure, false is reported to the command and the egg is removed without animating.
        MainApp.Model.Commands.BonusBoost(false);
        MainApp.Game.RefreshVideoIcon();
        Destroy(gameObject);
        Debug.LogWarning("BonusBoost.OnVideoFailed");
    }

    protected override void OnClick()
    {
        if (MainApp.UI.IsPopupActive) return;
        if (IsProcessing) return;
        IsProcessing = true;

        // Stopping the drift tweens and the collider keeps the pop-out animation clean and ignores
        // repeated taps.
        transform.DOKill();
        GetComponent<BoxCollider2D>().enabled = false;

        if (MainApp.Model.GameData.CanGenerateBoostWithoutRewardedVideo)
        {
            OnVideoRewarded();
        }
        else if (ExternalServices.AdsService.IsRewardedLoaded())
        {
            ExternalServices.AdsService.ShowRewarded("boost", OnVideoRewarded, OnVideoFailed);
        }
        else
        {
            // With no rewarded video loaded, the boost is granted without one.
            OnVideoRewarded();
        }
    }
}
