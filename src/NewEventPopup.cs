/*
 * Caches the active event when one appears and requests a show. The cached instance selects the
 * icon, and clicking closes the popup and sets the event tutorial flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NewEventPopup : PopupBehaviour {
  private IEventInstance _eventInstance = null;

  protected override void InitializeInternal () {
    MainApp.Model.Actions.OnEventChanged += OnEventChanged;
  }

  protected override void ShowInternal () {
    TextMeshProUGUI bottomText = transform.Find ("BottomBar/EventName").GetComponent<TextMeshProUGUI> ();
    Translator.GetTranslator (bottomText, false).SetLocaID (
      15
    );

    transform.Find ("Middle/EraIcon").GetComponent<Image> ().sprite =
      MainApp.GetSprite (StageType.EVENT, _eventInstance.Id, "new_stage_icon");
  }

  public void OnClick () {
    Close ();
    MainApp.ViewModel.ShowEventTutorial = true;
  }

  private void OnEventChanged () {
    // Clearing the cache when no event is active lets the next event show again. While an instance
    // stays cached, later change notifications show nothing.
    if (MainApp.Model.GameData.ActiveEvent == null) _eventInstance = null;
    if (_eventInstance == null && MainApp.Model.GameData.ActiveEvent != null) {
      _eventInstance = MainApp.Model.GameData.ActiveEvent;
      RequestShow ();
    }
  }
}
