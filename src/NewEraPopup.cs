/*
 * Requests a show when a new era starts and fills the icon and name from the active stage at show
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewEraPopup : PopupBehaviour {
  protected override void InitializeInternal () {
    MainApp.Model.Actions.OnNewEraStarted += OnNewEraStarted;
  }

  protected override void ShowInternal () {
    IStageData activeStage = MainApp.ViewModel.ActiveStage;
    // The sprite index is one below the stage Id, while the name lookup uses the Id itself: Id 3
    // takes sprite 2.
    transform.Find ("Middle/EraIcon").GetComponent<Image> ().sprite = MainApp.GetSprite (
      activeStage.Type, activeStage.Id - 1, "new_stage_icon"
    );
    transform.Find ("BottomBar/FishName").GetComponent<TextMeshProUGUI> ().text = Definitions.Stages.GetByID (
      activeStage.Id).name;
  }

  private void OnNewEraStarted () {
    RequestShow ();
  }

  public void OnNewEraPopupClose () {
    Close ();
  }
}
