/*
 * Drives the mutator button for the active stage. It shows progress toward the next egg entity,
 * spends coins on a mutator step when clicked and hides itself once the egg entity reaches the
 * stage's last entity. Refresh redraws from the view model and swaps the icon only when the egg
 * entity changes or a full refresh is forced; era and stage-change events trigger it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MutatorBar : MonoBehaviour
{
    /// <summary>
    /// Caches the egg entity whose icon is shown, so Refresh reloads the sprite only when it
    /// changes.
    /// </summary>
    private int CurrentEggEntityId;

    private void Start()
    {
        MainApp.Model.Actions.OnNewEraStarted += OnNewEraStarted;
        MainApp.ViewModel.OnActiveStageChanged += OnActiveStageChanged;
        Refresh(true);
        // Children already under the holder are removed at start, so it begins empty before failed
        // clicks spawn labels into it.
        foreach (Transform child in transform.Find("NotEnoughCoinsHolder"))
        {
            Destroy(child.gameObject);
        }
    }

    private void Refresh(bool initial = false)
    {
        var es = MainApp.ViewModel.ActiveStage;
        if (es.EggEntityId >= es.MaxEntityId)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        double v = es.MutatorValue;
        int m = es.StageHelper.GetMutatorMaxSteps(es.EggEntityId);
        transform.Find("Bg/Bar/Fg").GetComponent<Bar>().SetValues((float)v, m);

        if (initial || CurrentEggEntityId != es.EggEntityId)
        {
            CurrentEggEntityId = es.EggEntityId;
            transform.Find("Bg/EntityIcon").GetComponent<Image>().sprite = MainApp.GetSprite(es.Type, es.Id, es.StageEntitiesDefinition.GetGraphics(es.EggEntityId));
        }
    }

    public void OnClick()
    {
        // minimal effect
        var bg = transform.Find("Bg");
        bg.localPosition = Vector3.zero;
        // Two yoyo loops of 0.05 s move the background 10 units down and back as click feedback.
        bg.DOLocalMoveY(-10f, 0.05f).SetLoops(2, LoopType.Yoyo);

        var es = MainApp.ViewModel.ActiveStage;
        double p = es.MutatorStepPrice;
        // The egg entity ID is captured before the step so a change caused by it can be logged
        // below.
        int e = es.EggEntityId;

        if (p <= MainApp.Model.GameData.PlayerCoins)
        {
            ExternalServices.Facebook.LogEvent("MUTATOR_STEP", 1);
            MainApp.UI.AnimateCoins(MainApp.UI.MainScreen.transform.Find("TopBar/Coins/Image").position, transform.position, 1, 0, 0, 1);
            MainApp.Model.Commands.Mutator(MainApp.ViewModel.ActiveStage.Type);
            MainApp.ViewModel.ForceCoinsRefresh();
            Refresh();
            if (e != es.EggEntityId)
            {
                ExternalServices.Facebook.LogEvent("MUTATOR_ENTITY_" + es.EggEntityId, 1);
            }
        }
        else
        {
            // can't purchase (marked as red and "not enough coins" appears)
            TintTween.Create(bg.GetComponent<Image>(), Color.red, 0.2f, 2);
            TintTween.Create(MainApp.UI.transform.Find("MainScreen/TopBar/Coins").GetComponent<Image>(), Color.red, 0.2f, 2);
            var notEnoughCoins = Instantiate(Resources.Load<MutatorNotEnoughCoins>("Prefabs/MutatorNotEnoughCoins"), transform.Find("NotEnoughCoinsHolder"));
            notEnoughCoins.CoinsValue = p;
            notEnoughCoins.transform.localPosition = Vector3.zero;
        }

        // Reported whether or not the step was affordable.
        MainApp.ViewModel.Tutorial.SetTutorialAction(Tutorial.TutorialActionEnum.Mutator);
    }

    private void OnNewEraStarted()
    {
        Refresh();
    }

    private void OnActiveStageChanged()
    {
        Refresh(true);
    }
}
