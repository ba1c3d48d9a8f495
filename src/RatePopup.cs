/*
 * Offers a rating prompt after a new-entity popup closes on the default stage, and records the
 * player's answer before closing.
 */
using UnityEngine;

public class RatePopup : PopupBehaviour {
  protected override void InitializeInternal () {
    // This platform and RateApp check runs only once, so later RateApp changes don't add or remove
    // the listener.
    if (MainApp.Platform == MainApp.PLATFORM.ANDROID && MainApp.Model.GameData.RateApp != -1) {
      MainApp.ViewModel.OnNewEntityPopupClosed += OnNewEntityPopupClosed;
    }
  }

  private void OnNewEntityPopupClosed () {
      if (MainApp.ViewModel.ActiveStage.Type == StageType.DEFAULT) {
        // Any positive RateApp shows the prompt. With RateApp 0, it waits until the default
        // stage's latest entity reaches RateFirstEntity: with a config of 5, entity 4 doesn't show
        // it and entity 5 does.
        if (
          MainApp.Model.GameData.RateApp > 0 ||
          (MainApp.Model.GameData.RateApp == 0 &&
          MainApp.Model.GameData.GetStage (StageType.DEFAULT).LatestEntityDiscovered >= Definitions.Config.RateFirstEntity)) {
          RequestShow ();
        }
      }
  }

  public void OnButtonLater () {
    MainApp.Model.Commands.RateApp (false);
    ExternalServices.Facebook.LogEvent ("RATING_LATER", 1);
    Close ();
  }

  public void OnButtonRate () {
      MainApp.Model.Commands.RateApp (true);
      Application.OpenURL ("market://details?id=" + Application.identifier);
      ExternalServices.Facebook.LogEvent ("RATING_RATE", 1);
      Close ();
  }
}
