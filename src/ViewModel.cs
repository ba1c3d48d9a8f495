/*
 * View state above the model: which stage the tank shows, the museum's order of eras and events,
 * the tutorial, and the texts refreshed every second (coins, double income bar, event button).
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Reads game data through MainApp.Model on each call instead of caching it; only the active stage
/// type, the museum index and the tutorial flags live here. Init must run before Update1s, which
/// uses the Tutorial that Init creates.
/// </summary>
public class ViewModel
{
    public struct MuseumEraId
    {
        public StageType Type;
        public int Id;
    }

    /// <summary>
    /// Declared as an event, so only ViewModel can raise it; the two Action fields below are plain
    /// delegates that any code can set or call.
    /// </summary>
    public event Action OnActiveStageChanged;
    public Action OnBoostAnimationFinished;
    public Action OnNewEntityPopupClosed;

    public Tutorial Tutorial;
    /// <summary>
    /// Index into MuseumStagesOrder; Init points it at the current era, whose entry sits at Id - 1
    /// because eras are listed from 1.
    /// </summary>
    public int MuseumStagesIndex;
    public double LastNewEntityAdTimestamp;
    public bool ShowEventTutorial;

    private StageType _activeStageType;

    /// <summary>
    /// Falls back to the default stage when the game data holds no stage of the chosen type, for
    /// example before OnStageRemoved has reset the type.
    /// </summary>
    public IStageData ActiveStage
    {
        get
        {
            IStageData stage = MainApp.Model.GameData.GetStage(_activeStageType);
            return stage ?? MainApp.Model.GameData.GetStage(StageType.DEFAULT);
        }
    }

    /// <summary>
    /// Built anew on each read: default eras 1 up to the era reached, then one entry per event in
    /// GameData.Events order. Example: era 3 and an event with Id 7 give DEFAULT 1, 2, 3, EVENT 7.
    /// </summary>
    public List<MuseumEraId> MuseumStagesOrder
    {
        get
        {
            List<MuseumEraId> order = new List<MuseumEraId>();
            int eraReached = MainApp.Model.GameData.GetStage(StageType.DEFAULT).Id;
            for (int id = 1; id <= eraReached; id++)
            {
                order.Add(new MuseumEraId { Type = StageType.DEFAULT, Id = id });
            }
            foreach (IEventInstance eventInstance in MainApp.Model.GameData.Events)
            {
                order.Add(new MuseumEraId { Type = StageType.EVENT, Id = eventInstance.Id });
            }
            return order;
        }
    }

    public void Init()
    {
        _activeStageType = StageType.DEFAULT;
        Tutorial = new Tutorial();
        MuseumStagesIndex = MainApp.Model.GameData.GetStage(StageType.DEFAULT).Id - 1;
        // OnStageRemoved moves the view back to the default stage when the shown stage disappears.
        MainApp.Model.Actions.OnStageRemoved += OnStageRemoved;
    }

    public void SetActiveStage(StageType stageType)
    {
        _activeStageType = stageType;
        if (stageType == StageType.EVENT)
        {
            // Opening the event stage counts as seeing the event, so Tutorial stops pointing at
            // the event button.
            ShowEventTutorial = false;
        }
        // Raised even when the type did not change.
        if (OnActiveStageChanged != null) OnActiveStageChanged();
    }

    public void Update1s()
    {
        ForceCoinsRefresh();
        RefreshDoubleIncomeBar();
        RefreshEventButton();
        Tutorial.Update1s();
    }

    public void ForceCoinsRefresh()
    {
        MainApp.UI.MainScreen.transform.Find("TopBar/Coins/Text").GetComponent<TextMeshProUGUI>().text =
            Format(MainApp.Model.GameData.PlayerCoins);
    }

    private void RefreshDoubleIncomeBar()
    {
        IGameData gameData = MainApp.Model.GameData;
        var bar = MainApp.UI.DoubleIncomeBar;
        bar.gameObject.SetActive(gameData.IsBonusDoubleIncomeActive);
        if (!gameData.IsBonusDoubleIncomeActive)
        {
            return;
        }

        double timeLeft = gameData.BonusDoubleIncomeRemainingTime;
        bar.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = FormatTime(timeLeft);
        // While the remaining time is within the warning window, the bar gets a new red tint on
        // every one-second refresh.
        if (timeLeft <= Definitions.Config.BonusDoubleIncomeEndWarning)
        {
            TintTween.Create(bar, Color.red, 0.2f, 2);
        }
    }

    private void RefreshEventButton()
    {
        IEventInstance activeEvent = MainApp.Model.GameData.ActiveEvent;
        Transform button = MainApp.UI.MainScreen.transform.Find("TopBar/EventButton");
        button.gameObject.SetActive(activeEvent != null);
        if (activeEvent != null)
        {
            // Time left until the event ends; once the end has passed, FormatTime shows 00:00:00.
            button.Find("Text").GetComponent<TextMeshProUGUI>().text = FormatTime(activeEvent.End - ServerTime.GetTimestamp());
        }
    }

    private void OnStageRemoved(StageType stageType)
    {
        if (stageType == _activeStageType)
        {
            SetActiveStage(StageType.DEFAULT);
        }
    }

    /// <summary>
    /// Rounds up to whole seconds, clamps below at 0 and adds days only when there is at least one.
    /// Example: 90061.2 s becomes 90062, shown as 1d 01:01:02.
    /// </summary>
    private static string FormatTime(double seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(seconds)));
        string hms = time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
        return time.Days > 0 ? time.Days + "d " + hms : hms;
    }

    /// <summary>
    /// The text's shape comes from BigValue, which parses the value and then formats it.
    /// </summary>
    public static string Format(double value)
    {
        BigValue bigValue = new BigValue();
        bigValue.Parse(value);
        return bigValue.Format();
    }

    /// <summary>
    /// Flies an unlabelled coin, with coins 0, from a world point to the top bar's coin icon in one
    /// second, with no delay.
    /// </summary>
    public static void AnimateCoins(Vector3 from)
    {
        Vector3 to = MainApp.UI.MainScreen.transform.Find("TopBar/Coins/Image").position;
        MainApp.UI.AnimateCoins(from, to, 1f, 0, 0, 1f);
    }
}
