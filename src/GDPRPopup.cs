/*
 * Each button sends the GDPR command with its own value, then closes.
 */
using UnityEngine;

public class GDPRPopup : PopupBehaviour {
  public void OnAccept () {
    MainApp.Model.Commands.GDPR (2);
    Close ();
  }

  public void OnLater () {
    MainApp.Model.Commands.GDPR (1);
    Close ();
  }
}
