/*
 * Special-creature egg. On start it picks a creature a fixed number of levels above the stage's
 * egg level and shows its sprite. A tap, directly or after a rewarded video, plays the egg
 * animation, then spawns that creature where the egg was and destroys the egg.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BonusSpecial : BonusBase
{
    protected override void Init()
    {
        IStageData stage = MainApp.Model.GameData.GetStage(EntityInstance.StageType);
        // The id is capped at the stage's highest id. For example, EggEntityId 3 with
        // SpecialFishLevelKoef 2 gives 5, or 4 if the maximum id is 4.
        EntityInstance.Id = Mathf.Min(stage.EggEntityId + Definitions.Config.SpecialFishLevelKoef, stage.StageEntitiesDefinition.GetMaxId(stage.Id));

        transform.Find("Icon").GetComponent<SpriteRenderer>().sprite = MainApp.GetSprite(EntityInstance);
    }

    private void Process()
    {
        ExternalServices.Facebook.LogEvent("NEW_FISH_REWARD");

        MainApp.PlaySound("audio/pop_egg_bubble_merge_fish");

        ExternalServices.Facebook.LogEvent("EGG_CLICKED");

        EntityInstance.EntityType = EntityType.DEFAULT;
        // The instance becomes an ordinary creature whose id is never below the stage's egg level.
        EntityInstance.Id = Mathf.Max(EntityInstance.Id, MainApp.Model.GameData.GetStage(EntityInstance.StageType).EggEntityId);

        MainApp.Model.Commands.BonusSpecial(MainApp.ViewModel.ActiveStage.Type, EntityInstance.Id, true);

        MainApp.Game.RefreshVideoIcon();

        GameObject entity = MainApp.Game.CreateEntity(EntityInstance);
        // With zero delay, the creature starts fading in over 0.3 s at once and begins swimming.
        entity.GetComponent<Entity>().StartBornFromMergeAnimation(transform.position, 0f);

        transform.DOKill();
        Destroy(gameObject);
    }

    private void OnVideoRewarded()
    {
        GetComponent<BonusEggAnimation>().Play(Process);
    }

    private void OnVideoFailed()
    {
        MainApp.Model.Commands.BonusSpecial(MainApp.ViewModel.ActiveStage.Type, EntityInstance.Id, false);
        MainApp.Game.RefreshVideoIcon();
        Destroy(gameObject);
    }

    protected override void OnClick()
    {
        if (MainApp.UI.IsPopupActive) return;
        if (IsProcessing) return;
        IsProcessing = true;

        transform.DOKill();
        GetComponent<BoxCollider2D>().enabled = false;
        
        if (MainApp.Model.GameData.CanGenerateBoostWithoutRewardedVideo)
        {
            OnVideoRewarded();
        }
        else
        {
            ExternalServices.AdsService.ShowRewarded("special_fish", OnVideoRewarded, OnVideoFailed);
        }
    }
}
