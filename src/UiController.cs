/*
 * The main canvas: the tank screen, the museum screen, the popups and the loading cover. Only one
 * popup shows at a time; later requests wait in a queue and a popup already shown or waiting is not
 * queued again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popups go through ShowPopup and ClosePopup only: ShowPopup fills the single active slot or
/// appends to the queue, and ClosePopup frees the slot and passes on the oldest queued popup.
/// </summary>
public class UiController : MonoBehaviour
{
    public GameObject MainScreen;
    public Image DoubleIncomeBar;

    public DoubleRewardPopup DoubleRewardPopup;
    public GDPRPopup GDPRPopup;
    public NewFishPopup NewFishPopup;
    public NewEraPopup NewEraPopup;
    public NewEventPopup NewEventPopup;
    public EventFinishedPopup EventFinishedPopup;
    public RatePopup RatePopup;
    public NewVersionPopup NewVersionPopup;
    public TutorialHelpPopup TutorialHelpPopup;
    public BuyEraPopupIt11 BuyEraPopup;
    public MuseumFishInfoPopup MuseumFishInfoPopup;

    /// <summary>
    /// Order of the language cycle in OnLanguageClick; a language missing from the list gives index
    /// -1, so the next click picks en.
    /// </summary>
    private static readonly string[] Languages = { "en", "de", "es", "pt", "nl", "fr", "it", "ru", "ar" };

    /// <summary>
    /// The popup on screen, or null; IsPopupActive reads it, and Tutorial keeps the hand away while
    /// a popup is up.
    /// </summary>
    private PopupBehaviour _activePopup;
    private List<PopupBehaviour> _popupQueue = new List<PopupBehaviour>();

    public bool IsPopupActive { get { return _activePopup != null; } }

    /// <summary>
    /// Popups are initialized before any is shown, and the offline coins popup is asked for before
    /// the GDPR one, so when both are needed GDPR waits in the queue until DoubleRewardPopup
    /// closes.
    /// </summary>
    public void Init()
    {
        PopupBehaviour[] popups =
        {
            DoubleRewardPopup, GDPRPopup, NewFishPopup, NewEraPopup, NewEventPopup, EventFinishedPopup,
            RatePopup, NewVersionPopup, TutorialHelpPopup, BuyEraPopup, MuseumFishInfoPopup
        };
        foreach (PopupBehaviour popup in popups)
        {
            if (popup != null)
            {
                // Unassigned popup slots are skipped here, and ShowPopup ignores null too.
                popup.Initialize();
            }
        }

        MainScreen.SetActive(true);
        transform.Find("MuseumScreen").gameObject.SetActive(false);
        ShowLoading(false);

        IGameData gameData = MainApp.Model.GameData;
        // Unconfirmed offline coins: above zero the player settles them in DoubleRewardPopup; at
        // zero they are claimed at once, with no popup.
        if (!gameData.OfflineCoinsConfirmed)
        {
            if (gameData.OfflineCoins > 0)
            {
                ShowPopup(DoubleRewardPopup);
            }
            else
            {
                MainApp.Model.Commands.ClaimOfflineCoins(false);
            }
        }

        // Any GDPR value other than 2 shows the popup again on every Init.
        if (gameData.GDPR != 2)
        {
            ShowPopup(GDPRPopup);
        }

        // The coins text is filled now instead of waiting for the next ViewModel.Update1s.
        MainApp.ViewModel.ForceCoinsRefresh();
        MainApp.Game.ShowMain();
    }

    /// <summary>
    /// A positive delay defers the whole call, so the null, duplicate and queue checks run when the
    /// delay ends. Example: with B active, showing A queues it, showing A again is ignored, and
    /// closing B shows A.
    /// </summary>
    public void ShowPopup(PopupBehaviour popup, float delay = 0)
    {
        if (delay > 0)
        {
            DelayedCall.To(delay, () => ShowPopup(popup));
            return;
        }

        if (popup == null || popup == _activePopup || _popupQueue.Contains(popup))
        {
            return;
        }

        if (_activePopup != null)
        {
            _popupQueue.Add(popup);
            return;
        }

        _activePopup = popup;
        popup.Show();
    }

    /// <summary>
    /// Hides the popup and also takes it out of the queue, so closing a popup that only waits
    /// cancels it. Only closing the active popup frees the slot and shows the oldest queued one.
    /// </summary>
    public void ClosePopup(PopupBehaviour popup)
    {
        popup.Hide();
        _popupQueue.Remove(popup);
        if (popup != _activePopup)
        {
            return;
        }

        _activePopup = null;
        if (_popupQueue.Count > 0)
        {
            // Taken out of the queue before ShowPopup, which would otherwise ignore it as already
            // queued.
            PopupBehaviour next = _popupQueue[0];
            _popupQueue.RemoveAt(0);
            ShowPopup(next);
        }
    }

    /// <summary>
    /// Spawns a coin prefab under the canvas at from, scaled by scale, moves it to to over time
    /// seconds after delay with ease-in, and destroys it on arrival. The +amount label shows only
    /// when coins is above zero, so a call with 0 flies a bare coin.
    /// </summary>
    public void AnimateCoins(Vector3 from, Vector3 to, float time, float delay, double coins, float scale)
    {
        GameObject coin = Instantiate(Resources.Load<GameObject>("Prefabs/Coin"), transform);
        coin.transform.position = from;
        coin.transform.localScale = Vector3.one * scale;

        // Without a Text child in the prefab no amount is shown at all.
        Transform text = coin.transform.Find("Text");
        if (text != null)
        {
            text.gameObject.SetActive(coins > 0);
            if (coins > 0)
            {
                text.GetComponent<TextMeshProUGUI>().text = "+" + ViewModel.Format(coins);
            }
        }

        coin.transform.DOMove(to, time)
            .SetDelay(delay)
            .SetEase(Ease.InQuad)
            .OnComplete(() => Destroy(coin));
    }

    public void ShowLoading(bool show)
    {
        transform.Find("Loading").gameObject.SetActive(show);
    }

    /// <summary>
    /// Set before ShowPopup because the popup reads it in ShowInternal; if the popup is already
    /// waiting in the queue, it will show the fish set last.
    /// </summary>
    public void ShowMuseumFishInfo(EntityInstance entityInstance)
    {
        MuseumFishInfoPopup.EntityInstance = entityInstance;
        ShowPopup(MuseumFishInfoPopup);
    }

    public void OnMuseumClick()
    {
        MainScreen.SetActive(false);
        transform.Find("MuseumScreen").gameObject.SetActive(true);
        MainApp.Model.OpenMuseumScreenStat();

        ViewModel viewModel = MainApp.ViewModel;
        // MuseumStagesOrder is rebuilt from game data on each read, so the stored index can be out
        // of range by now. Example: index 5 with four entries is clamped to 3.
        viewModel.MuseumStagesIndex = Mathf.Clamp(viewModel.MuseumStagesIndex, 0, viewModel.MuseumStagesOrder.Count - 1);
        ShowMuseumEra();
    }

    public void OnMuseumPrevClick()
    {
        // Stops at the first entry, in step with ShowMuseumEra hiding PrevButton there.
        if (MainApp.ViewModel.MuseumStagesIndex > 0)
        {
            MainApp.ViewModel.MuseumStagesIndex--;
            ShowMuseumEra();
        }
    }

    public void OnMuseumNextClick()
    {
        // Stops at the last entry, in step with ShowMuseumEra hiding NextButton there.
        if (MainApp.ViewModel.MuseumStagesIndex < MainApp.ViewModel.MuseumStagesOrder.Count - 1)
        {
            MainApp.ViewModel.MuseumStagesIndex++;
            ShowMuseumEra();
        }
    }

    public void OnMainClick()
    {
        transform.Find("MuseumScreen").gameObject.SetActive(false);
        MainScreen.SetActive(true);
        MainApp.ViewModel.ForceCoinsRefresh();
        MainApp.Game.ShowMain();
    }

    /// <summary>
    /// Switches to EVENT only from the default stage and only while the game data has an event
    /// stage; from any other stage, or with no event, it returns to DEFAULT.
    /// </summary>
    public void OnEventClick()
    {
        ViewModel viewModel = MainApp.ViewModel;
        if (viewModel.ActiveStage.Type == StageType.DEFAULT && MainApp.Model.GameData.GetStage(StageType.EVENT) != null)
        {
            viewModel.SetActiveStage(StageType.EVENT);
        }
        else
        {
            viewModel.SetActiveStage(StageType.DEFAULT);
        }
    }

    public void OnEraClick()
    {
        // The popup opens only while the default stage id is below GetMaxStage.
        if (MainApp.Model.GameData.GetStage(StageType.DEFAULT).Id < Definitions.Stages.GetMaxStage())
        {
            ShowPopup(BuyEraPopup);
        }
    }

    public void OnHelpClick()
    {
        ShowPopup(TutorialHelpPopup);
    }

    public void OnMusicClick()
    {
        // The new state is stored through the model command first, then music is played or stopped
        // to match it.
        bool musicOn = !MainApp.Model.GameData.MusicOn;
        MainApp.Model.Commands.Audio(musicOn);
        if (musicOn)
        {
            MainApp.PlayMusic();
        }
        else
        {
            MainApp.StopMusic();
        }
    }

    public void OnLanguageClick()
    {
        // Example: from ru, index 7, the next is ar; from ar, index 8, (8 + 1) % 9 is 0, so it
        // wraps to en.
        int index = Array.IndexOf(Languages, MainApp.Model.GameData.Language);
        MainApp.Model.Commands.Language(Languages[(index + 1) % Languages.Length]);
    }

    /// <summary>
    /// Shows the entry at MuseumStagesIndex, so callers must have the index in range. It switches
    /// the game to the museum, sets the background, creates one museum entity per id from minId to
    /// latestId, then sets the title and the arrows.
    /// </summary>
    private void ShowMuseumEra()
    {
        ViewModel viewModel = MainApp.ViewModel;
        List<ViewModel.MuseumEraId> order = viewModel.MuseumStagesOrder;
        ViewModel.MuseumEraId era = order[viewModel.MuseumStagesIndex];

        MainApp.Game.ShowMuseum();
        MainApp.Game.SetMuseumBackground(era.Type, era.Id);

        int minId;
        int latestId;
        if (era.Type == StageType.DEFAULT)
        {
            IStageData stage = MainApp.Model.GameData.GetStage(StageType.DEFAULT);
            minId = Definitions.Character.GetMinId(era.Id);
            // A passed era shows every id up to the era's max; the current era stops at
            // LatestEntityDiscovered. Example: with the default stage at era 3, era 2 shows all
            // its fish and era 3 only those found so far.
            latestId = era.Id < stage.Id ? Definitions.Character.GetMaxId(era.Id) : stage.LatestEntityDiscovered;
        }
        else
        {
            minId = Definitions.EventCharacters.GetMinId(era.Id);
            // An event starts at its first id, so at least one fish shows even when none is found
            // or no event matches; Max keeps a lower discovery value from shrinking that.
            latestId = minId;
            foreach (IEventInstance eventInstance in MainApp.Model.GameData.Events)
            {
                if (eventInstance.Id == era.Id)
                {
                    latestId = Mathf.Max(minId, eventInstance.LatestEntityDiscovered);
                }
            }
        }

        for (int id = minId; id <= latestId; id++)
        {
            MainApp.Game.CreateMuseumEntity(id, era.Type, era.Id);
        }

        Transform museumScreen = transform.Find("MuseumScreen");
        museumScreen.Find("Title").GetComponent<TextMeshProUGUI>().text = era.Type == StageType.DEFAULT
            ? Definitions.Stages.GetByID(era.Id).name
            : Definitions.Localizations.Translate(15).text;
        museumScreen.Find("PrevButton").gameObject.SetActive(viewModel.MuseumStagesIndex > 0);
        museumScreen.Find("NextButton").gameObject.SetActive(viewModel.MuseumStagesIndex < order.Count - 1);
    }
}
