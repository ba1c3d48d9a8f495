/*
 * Fills the museum fish popup with the icon, name and coins per second of EntityInstance, which
 * the caller must set before showing it, as UiController.ShowMuseumFishInfo does.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MuseumFishInfoPopup : PopupBehaviour
{
    public EntityInstance EntityInstance;

    protected override void ShowInternal()
    {
        IStageEntities definition = EntityInstance.StageHelper.GetStageEntitiesDefinition();

        Image icon = transform.Find("Middle/FishIcon").GetComponent<Image>();
        icon.sprite = MainApp.GetSprite(EntityInstance);
        // SetNativeSize sizes the image to its sprite, so fish icons of different sizes keep their
        // own proportions.
        icon.SetNativeSize();

        transform.Find("BottomBar/FishName").GetComponent<TextMeshProUGUI>().text = definition.GetName(EntityInstance.Id);
        transform.Find("BottomBar/Coins").GetComponent<TextMeshProUGUI>().text =
            ViewModel.Format(EntityInstance.StageHelper.GetCoinsGenerate(EntityInstance.Id, false)) + "/s";
    }

    public void OnClose()
    {
        Close();
    }
}
