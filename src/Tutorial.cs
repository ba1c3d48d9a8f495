/*
 * Points the tutorial hand at the next thing to do after the player has been idle for a while:
 * the event button when a new event waits to be opened, and, while the player has merged fewer than
 * TutorialFishCount times, a fish to merge, the generator or the mutator (a fish in the museum).
 */
using UnityEngine;

public class Tutorial
{
    public enum TutorialActionEnum
    {
        Merge,
        Generator,
        Mutator,
    }

    private float _lastActionTime;

    public Tutorial()
    {
        _lastActionTime = Time.realtimeSinceStartup;
    }

    public void SetTutorialAction(TutorialActionEnum action)
    {
        _lastActionTime = Time.realtimeSinceStartup;
        if (MainApp.Game != null && MainApp.Game.TutorialHand != null)
        {
            MainApp.Game.TutorialHand.Target = null;
        }
    }

    public void Update1s()
    {
        TutorialHand hand = MainApp.Game.TutorialHand;
        if (hand == null)
        {
            return;
        }

        Transform target = null;
        if (!MainApp.UI.IsPopupActive && Time.realtimeSinceStartup - _lastActionTime >= Definitions.Config.TutorialIdleSeconds)
        {
            target = GetTarget();
        }
        hand.Target = target;
    }

    private Transform GetTarget()
    {
        bool learning = MainApp.Model.GameData.MergeEntityCounter < Definitions.Config.TutorialFishCount;
        if (MainApp.Game.IsMuseum())
        {
            return learning ? MainApp.Game.GetMuseumEntity() : null;
        }

        Transform mainScreen = MainApp.UI.MainScreen.transform;
        if (MainApp.ViewModel.ShowEventTutorial)
        {
            return mainScreen.Find("TopBar/EventButton");
        }
        if (!learning)
        {
            return null;
        }

        Transform entity = MainApp.Game.GetEntityToMerge();
        if (entity != null)
        {
            return entity.Find("TutorialHandHolder");
        }

        IStageData stage = MainApp.ViewModel.ActiveStage;
        BottomBar bottomBar = mainScreen.GetComponentInChildren<BottomBar>();
        if (stage.CanSpawnNewEntity(MainApp.Model.GameData.PlayerLevel))
        {
            return bottomBar.transform;
        }
        if (stage.EggEntityId < stage.MaxEntityId && stage.MutatorStepPrice <= MainApp.Model.GameData.PlayerCoins)
        {
            return bottomBar.MutatorBar.transform;
        }
        return null;
    }
}
