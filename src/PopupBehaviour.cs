/*
 * Base for popups. Subclasses fill the hooks, while Close and RequestShow hand the popup to
 * MainApp.UI.
 */
using UnityEngine;

public class PopupBehaviour : MonoBehaviour {
  protected bool _isHidden;

  protected IModel Model => MainApp.Model;

  public void Initialize () {
    Hide ();
    InitializeInternal ();
  }

  public void Show () {
    _isHidden = false;
    // Content is set before activation, so the popup is already filled when it becomes active.
    ShowInternal ();
    gameObject.SetActive (true);
  }

  public void Hide () {
    gameObject.SetActive (false);
    HideInternal ();
    _isHidden = true;
  }

  protected virtual void InitializeInternal () {
  }

  protected virtual void ShowInternal () {
  }

  protected virtual void HideInternal () {
  }

  protected void Close () {
    MainApp.UI.ClosePopup (this);
  }

  protected void RequestShow (float delay = 0.0F) {
    MainApp.UI.ShowPopup (this, delay);
  }
}
