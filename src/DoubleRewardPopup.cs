/*
 * Offers the player their offline earnings either as is or doubled through a rewarded ad.
 * ShowInternal prints the base and doubled amounts. OnClick claims directly. OnVideoClick shows
 * the ad if one is loaded and claims with true only when the ad's success callback runs. Both
 * confirm paths unhook VideoLoaded, clear the click flag, hide the loading overlay and close.
 */
using UnityEngine;
using TMPro;

public class DoubleRewardPopup : PopupBehaviour
{
    /// <summary>
    /// Blocks repeated video taps while an ad is in progress; it stays true after the video button
    /// has been hidden.
    /// </summary>
    bool WasVideoClicked;

    protected override void ShowInternal()
    {
        // show claimed coins
        WasVideoClicked = false;

        double offlineProfit = Model.GameData.OfflineCoins;
        transform.Find("BottomBar/CloseButton/TextProfit").GetComponent<TextMeshProUGUI>().text = ViewModel.Format(offlineProfit);
        transform.Find("BottomBar/VideoAdButton/TextDoubleProfit").GetComponent<TextMeshProUGUI>().text = ViewModel.Format(offlineProfit * 2);
    }

    private void ConfirmWithReward()
    {
        ExternalServices.AdsService.OnRewardedLoadedChangedEvent -= VideoLoaded;
        WasVideoClicked = false;
        ViewModel.AnimateCoins(transform.Find("Middle/Image").position);

        Model.Commands.ClaimOfflineCoins(true);
        MainApp.ViewModel.ForceCoinsRefresh();

        MainApp.UI.ShowLoading(false);

        Close();
    }

    private void ConfirmWithoutReward()
    {
        ExternalServices.AdsService.OnRewardedLoadedChangedEvent -= VideoLoaded;
        WasVideoClicked = false;
        ViewModel.AnimateCoins(transform.Find("Middle/Image").position);

        Model.Commands.ClaimOfflineCoins(false);
        MainApp.ViewModel.ForceCoinsRefresh();

        MainApp.UI.ShowLoading(false);

        Close();
    }

    private void DisableRewardedVideo()
    {
        transform.Find("BottomBar/VideoAdButton").gameObject.SetActive(false);
    }

    private void VideoLoaded()
    {
        ExternalServices.AdsService.OnRewardedLoadedChangedEvent -= VideoLoaded;
        if (ExternalServices.AdsService.IsRewardedLoaded())
        {
            // Success calls ConfirmWithReward; the failure callback only hides the video button,
            // leaving the plain claim button.
            ExternalServices.AdsService.ShowRewarded("doubleReward", ConfirmWithReward, DisableRewardedVideo);
        }
        else
        {
            DisableRewardedVideo();
        }
    }

    public void OnClick()
    {
        ConfirmWithoutReward();
    }

    public void OnVideoClick()
    {
        if (WasVideoClicked)
            return;

        // Logged before the ad check, so taps that find no loaded ad are counted too.
        ExternalServices.Facebook.LogEvent("WELCOME_REWARD", 1);

        WasVideoClicked = true;

        if (ExternalServices.AdsService.IsRewardedLoaded())
        {
            MainApp.UI.ShowLoading(true);
            VideoLoaded();
        }
        else
        {
            DisableRewardedVideo();
        }
    }
}
