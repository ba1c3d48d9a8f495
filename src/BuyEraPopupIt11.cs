/*
 * Serialized-reference version of the buy-era popup. ShowInternal fills the assigned texts, images
 * and bar from the current default stage and the next stage's definition, toggles the Locked and
 * Unlocked panels and sets the title's localization ID for the chosen panel. The bonus is shown as
 * the increase over 100%, e.g. a bonus of 1.5 gives "+50%". The popup also listens for new entity
 * discoveries and asks to be shown once the active stage can be bought. OnBuy purchases when coins
 * suffice, while OnBuyLocked and an unaffordable OnBuy only flash red.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BuyEraPopupIt11 : PopupBehaviour
{

    public TextMeshProUGUI PercentageBonusText;
    public TextMeshProUGUI StageNameText;
    public TextMeshProUGUI ProgressBarText;
    public TextMeshProUGUI Price;
    public TextMeshProUGUI StatusCoinsBonusText;
    public TextMeshProUGUI TitleText;
    public Bar ProgressBar;

    public Image EraBackgroundLocked;
    public Image EraBackgroundUnLocked;

    public Transform Locked;
    public Transform Unlocked;
    public Image CloseButton;
    public Image CloseButtonLocked;
    public Image FishImage;


    protected override void InitializeInternal()
    {
        // Subscribed at initialization so the popup can request itself after a discovery even
        // while it is hidden.
        MainApp.Model.Actions.OnNewEntityDiscovered += OnNewEntityDiscovered;
    }

    protected override void ShowInternal()
	{
        // set header
        var stage = Model.GameData.GetStage(StageType.DEFAULT);
        var stageDesc = Definitions.Stages.GetByID(stage.Id + 1);

        StageNameText.text = stageDesc.name;

        var spr = MainApp.GetSprite(StageType.DEFAULT, stage.Id, "new_stage_icon");
        EraBackgroundUnLocked.sprite = spr;
        EraBackgroundLocked.sprite = spr;

        // set status bonus

        StatusCoinsBonusText.text = PercentageBonusText.text = "+" + ((stageDesc.bonus * 100) - 100) + "%";

        // set discover bar
        int minEntityId = Definitions.Character.GetMinId(stage.Id);
        int totalEntitiesCount = Definitions.Character.GetMaxId(stage.Id) - minEntityId + 1;
        int discoveredEntitiesCount = (stage.LatestEntityDiscovered - minEntityId) + 1;

        ProgressBarText.text = discoveredEntitiesCount + " / " + totalEntitiesCount;
        ProgressBar.SetValues(discoveredEntitiesCount, totalEntitiesCount);

        // set buy text
        Price.text = ViewModel.Format(Definitions.Stages.GetByID(stage.Id).price_next_stage);
		
        // decide to show unlock screen or locked by discover
        Locked.gameObject.SetActive(false);
        Unlocked.gameObject.SetActive(false);

	    if (stage.LatestEntityDiscovered < Definitions.Character.GetMaxId(stage.Id))
		{
            Locked.gameObject.SetActive(true);

            // Each branch sets its own title ID through the Translator on TitleText, which
            // GetTranslator adds if the text has none.
            Translator.GetTranslator(TitleText).SetLocaID(37);
        }
		else
		{
            Unlocked.gameObject.SetActive(true);
            Translator.GetTranslator(TitleText).SetLocaID(4);
        }
	}

    /// <summary>
    /// Performs no purchase; it only flashes the fish image, the progress text and the locked-panel
    /// close button red.
    /// </summary>
    public void OnBuyLocked()
    {
        TintTween.Create(FishImage, Color.red, 0.2f, 2);
        TintTween.Create(ProgressBarText, Color.red, 0.2f, 2);
        TintTween.Create(CloseButtonLocked, Color.red, 0.2f, 2);
    }

    public void OnBuy()
	{
		if(Model.GameData.PlayerCoins >= Definitions.Stages.GetByID(Model.GameData.GetStage(StageType.DEFAULT).Id).price_next_stage)
		{
            Model.Commands.BuyEra();
			
			MainApp.ViewModel.ForceCoinsRefresh();
			
			Close();
		}
		else
		{
            TintTween.Create(CloseButton, Color.red, 0.2f, 2);
            TintTween.Create(MainApp.UI.transform.Find("MainScreen/TopBar/Coins").GetComponent<Image>(), Color.red, 0.2f, 2);
        }
	}

    private void OnNewEntityDiscovered()
    {
        // Checks the view model's active stage type rather than the StageType.DEFAULT stage that
        // ShowInternal displays.
        if (MainApp.Model.GameData.GetStage(MainApp.ViewModel.ActiveStage.Type).CanBuy())
        {
            RequestShow(0f);
        }
    }

    public void OnClose()
    {
        Close();
    }
}
