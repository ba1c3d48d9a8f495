/*
 * Shows the active stage's latest discovered entity with two reward choices. A discovery requests
 * a delayed show. Either close path notifies OnNewEntityPopupClosed listeners, animates coins from
 * the icon, claims the reward and closes. The video path first tries an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewFishPopup : PopupBehaviour {
  protected override void InitializeInternal () {
    MainApp.Model.Actions.OnNewEntityDiscovered += OnNewEntityDiscovered;
  }

  protected override void ShowInternal () {
  IStageData activeStage = MainApp.ViewModel.ActiveStage;
  transform.Find ("BottomBar/FishName").GetComponent<TextMeshProUGUI> ().text = activeStage.StageEntitiesDefinition.GetName (
    activeStage.LatestEntityDiscovered);

  transform.Find ("Middle/FishIcon").gameObject.SetActive (false);
  transform.Find ("Middle/FishIconNew").gameObject.SetActive (false);

  transform.Find ("Middle/FishIcon").gameObject.SetActive (true);
  transform.Find ("Middle/FishIcon").GetComponent<Image> ().sprite = MainApp.GetSprite (activeStage.Type, activeStage.Id,
    activeStage.StageEntitiesDefinition.GetGraphics (activeStage.LatestEntityDiscovered));

  // SetNativeSize makes the image match the pixel size of the sprite just assigned.
  transform.Find ("Middle/FishIcon").GetComponent<Image> ().SetNativeSize ();

  // Each reward is the step price times a config factor: price 100 and factor 3 give 300 before
  // formatting.
  transform.Find ("BottomBar/CloseButtonVideo/Text").GetComponent<TextMeshProUGUI> ().text = ViewModel.Format (
    activeStage.MutatorStepPrice * Definitions.Config.NewFishWithVideoStepKoefReward);
  transform.Find ("BottomBar/CloseButton/Text").GetComponent<TextMeshProUGUI> ().text = ViewModel.Format (
    activeStage.MutatorStepPrice * Definitions.Config.NewFishStepKoefReward);
  }

  private void OnNewEntityDiscovered () {
    // During a bonus boost, the ad timestamp is set ahead by twice the remaining boost time. The
    // show also waits that remaining time, but at least one second. With 30 s remaining, the delay
    // is 30 s and the timestamp is 60 s ahead.
    if (MainApp.Model.GameData.IsBonusBoostActive) {
      MainApp.ViewModel.LastNewEntityAdTimestamp = ServerTime.GetTimestamp () + 2.0F * (float) MainApp.Model.GameData.BonusBoostRemainingTime;
    }
    RequestShow (Mathf.Max (1.0F, (float) MainApp.Model.GameData.BonusBoostRemainingTime));
  }

  public void OnNewFishPopupClose () {
    if (MainApp.ViewModel.OnNewEntityPopupClosed != null) {
      MainApp.ViewModel.OnNewEntityPopupClosed ();
    }
    ViewModel.AnimateCoins (transform.Find ("Middle/FishIcon").position);
    MainApp.Model.Commands.ClaimNewFishReward (MainApp.ViewModel.ActiveStage.Type, false);
    Close ();
  }

  public void OnNewFishPopupCloseVideoAd () {
    if (ExternalServices.AdsService.IsInterstitialLoaded()) {
      MainApp.ViewModel.LastNewEntityAdTimestamp = ServerTime.GetTimestamp ();
      // The timestamp is stored only when an ad will play. Without a loaded ad, VideoFinished runs
      // at once, so the video reward is still claimed.
      ExternalServices.AdsService.ShowInterstitial("doubleRewardInterstitial", VideoFinished);
    } else {
      VideoFinished();
    }
  }

  private void VideoFinished() {
    if (MainApp.ViewModel.OnNewEntityPopupClosed != null) {
      MainApp.ViewModel.OnNewEntityPopupClosed ();
    }
    ViewModel.AnimateCoins (transform.Find ("Middle/FishIcon").position);
    MainApp.Model.Commands.ClaimNewFishReward (MainApp.ViewModel.ActiveStage.Type, true);
    Close();
  }
}
