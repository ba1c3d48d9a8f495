/*
 * Shows one popup for two event outcomes: completion and ending each set a flag and request a
 * show, and ShowInternal reads that flag to pick the layout and localized texts.
 */
using UnityEngine;
using TMPro;

public class EventFinishedPopup : PopupBehaviour {
  private bool _isCompleted = false;

  protected override void InitializeInternal () {
    MainApp.Model.Actions.OnEventCompleted += OnEventCompleted;
    MainApp.Model.Actions.OnEventEnded += OnEventEnded;
  }

  protected override void ShowInternal () {
    // The ended branch turns the top bar and completed panel off, because a previous completed
    // show leaves them active on the same objects.
    if (_isCompleted) {
      transform.Find ("TopBar").gameObject.SetActive (true);
      transform.Find ("Middle/Completed").gameObject.SetActive (true);
      transform.Find ("TopBar/Text").GetComponent<Translator> ().SetLocaID (
        9, "{EVENT_NAME}", 15
      );
      transform.Find ("BottomBar/FishName").GetComponent<Translator> ().SetLocaID (
        10
      );
    } else {
      transform.Find ("TopBar").gameObject.SetActive (false);
      transform.Find ("Middle/Completed").gameObject.SetActive (false);
      transform.Find ("BottomBar/FishName").GetComponent<Translator> ().SetLocaID (
        11, "{EVENT_NAME}", 15
      );
    }
  }

  private void OnEventCompleted (int eventId) {
    _isCompleted = true;
    RequestShow ();
  }

  private void OnEventEnded (int eventId) {
    _isCompleted = false;
    RequestShow ();
  }

  public void OnClose () {
    Close ();
  }
}
