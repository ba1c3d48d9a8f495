/*
 * Opens the store page: the Android market by app identifier on Android, otherwise the App Store.
 */
using UnityEngine;

public class NewVersionPopup : PopupBehaviour {
  public void OnUpdate () {
    if (MainApp.Platform == MainApp.PLATFORM.ANDROID) {
      Application.OpenURL ("market://details?id=" + Application.identifier);
    } else {
      Application.OpenURL ("itms-apps://itunes.apple.com/app/1435074243");
    }
  }
}
