/*
 * Double-income egg. After a tap, either directly or after a rewarded video, the egg animation
 * plays. The egg's sprite is then hidden and the egg flies for one second to the double-income
 * bar. Only then is the command applied and the egg destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class BonusDoubleIncome : BonusBase
{
    private void Process()
    {
        transform.DOKill();

        GetComponent<SpriteRenderer>().enabled = false;

        // The bar is a UI element, so its screen position is converted to a world point for the
        // tween.
        transform.DOMove(Camera.main.ScreenToWorldPoint(MainApp.UI.DoubleIncomeBar.transform.position), 1f).
        OnComplete(AnimationComplete);
    }

    private void AnimationComplete()
    {
        ExternalServices.Facebook.LogEvent("DOUBLE_INCOME_CLICKED");

        MainApp.Model.Commands.BonusDoubleIncome(true);

        MainApp.Game.RefreshVideoIcon();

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
        MainApp.Model.Commands.BonusDoubleIncome(false);
        MainApp.Game.RefreshVideoIcon();
        Destroy(gameObject);
    }

    protected override void OnClick()
    {
        if (MainApp.UI.IsPopupActive) return;
        if (IsProcessing) return;
        IsProcessing = true;

        transform.DOKill();
        GetComponent<BoxCollider2D>().enabled = false;
        
        if (MainApp.Model.GameData.CanGenerateBoostWithoutRewardedVideo)
        {
            OnVideoRewarded();
        }
        else
        {
            // Here a video is requested even when none is loaded. A failure removes the egg and
            // reports false.
            ExternalServices.AdsService.ShowRewarded("double_income", OnVideoRewarded, OnVideoFailed);
        }
    }
}
