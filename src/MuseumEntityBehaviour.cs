/*
 * Tapping a museum creature opens its info popup, unless another popup is already showing.
 */
using UnityEngine;

public class MuseumEntityBehaviour : EntityBehaviour
{
    public override void OnClick()
    {
        if (MainApp.UI.IsPopupActive) return;
        MainApp.UI.ShowMuseumFishInfo(Entity.EntityInstance);
    }
}
