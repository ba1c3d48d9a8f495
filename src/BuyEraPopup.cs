/*
 * Fills a popup for buying the next era of the default stage and handles its buttons. ShowInternal
 * reads the current stage from the model and the next stage's definition, writes name, icon,
 * bonus, discovery progress and price into child objects found by path, then shows either the
 * Locked or the Unlocked panel. OnBuy checks the player's coins against the current stage's
 * price_next_stage. If they are enough, it runs the buy command and closes; otherwise it flashes
 * red.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuyEraPopup : PopupBehaviour
{
	protected override void ShowInternal()
	{
        // set header
        var stage = Model.GameData.GetStage(StageType.DEFAULT);
        // The header describes the stage that would be bought, so the next ID is looked up; the
        // icon, progress and price below still use the current stage.
        var stageDesc = Definitions.Stages.GetByID(stage.Id + 1);
        transform.Find("TopBar/TextBig").GetComponent<TextMeshProUGUI>().text = stageDesc.name;
        var stageIcon = transform.Find("Unlocked/Middle/EraIcon").GetComponent<Image>();
        var spr = MainApp.GetSprite(StageType.DEFAULT, stage.Id, "new_stage_icon");
        transform.Find("Locked/Middle/EraIcon").GetComponent<Image>().sprite = spr;
        stageIcon.sprite = spr;

        // set status fish
        transform.Find("Status/Entities/Icon").GetComponent<Image>().sprite = MainApp.GetSprite(StageType.DEFAULT, stageDesc.id, Definitions.Character.GetByID(Definitions.Character.GetMinId(stageDesc.id)).graphics);
        // The bonus is shown as a plain percentage, e.g. a bonus of 1.5 gives "150%".
        transform.Find("Status/Coins/Bar/Text").GetComponent<TextMeshProUGUI>().text = (stageDesc.bonus * 100) + "%";

        // set discover bar
        int minEntityId = Definitions.Character.GetMinId(stage.Id);
        int totalEntitiesCount = Definitions.Character.GetMaxId(stage.Id) - minEntityId + 1;
        // The count assumes the stage's entity IDs are contiguous; e.g. min 10, max 19 and latest
        // 14 give "5 / 10".
        int discoveredEntitiesCount = (stage.LatestEntityDiscovered - minEntityId) + 1;

        transform.Find("Locked/BottomBar/Progress").GetComponent<TextMeshProUGUI>().text = discoveredEntitiesCount + " / " + totalEntitiesCount;
        transform.Find("Locked/BottomBar/LockBar/Bg/Fg").GetComponent<Bar>().SetValues(discoveredEntitiesCount, totalEntitiesCount);

        // set buy text
        transform.Find("Unlocked/BottomBar/Price").GetComponent<TextMeshProUGUI>().text = ViewModel.Format(Definitions.Stages.GetByID(stage.Id).price_next_stage);
		
        // decide to show unlock screen or locked by discover
        transform.Find("Locked").gameObject.SetActive(false);
        // Both panels are hidden first so that just one is active after the branch below.
        transform.Find("Unlocked").gameObject.SetActive(false);

	    // The stage stays locked until its highest entity ID has been discovered.
	    if (stage.LatestEntityDiscovered < Definitions.Character.GetMaxId(stage.Id))
		{
            transform.Find("Locked").gameObject.SetActive(true);
        }
		else
		{
            transform.Find("Unlocked").gameObject.SetActive(true);
        }
	}
	
	public void OnBuy()
	{
		if(Model.GameData.PlayerCoins >= Definitions.Stages.GetByID(Model.GameData.GetStage(StageType.DEFAULT).Id).price_next_stage)
		{
            // Coins are refreshed right after the command so the top bar shows the post-purchase
            // balance before the popup closes.
            Model.Commands.BuyEra();
			
			MainApp.ViewModel.ForceCoinsRefresh();
			
			Close();
		}
		else
		{
            TintTween.Create(transform.Find("Unlocked/BottomBar").GetComponent<Image>(), Color.red, 0.2f, 2);
            TintTween.Create(MainApp.UI.transform.Find("MainScreen/TopBar/Coins").GetComponent<Image>(), Color.red, 0.2f, 2);
        }
	}
	
	public void OnClose()
	{
		Close();
	}
}
