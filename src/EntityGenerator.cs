/*
 * Spawns and maintains the entities of one stage inside its EntityContainer child. Model and ad
 * events subscribed in Start drive egg creation, entity id changes and bonus resyncs, and the
 * creation and change handlers first check that this generator is active and matches the stage.
 * Update runs a one-second auto-merge while the bonus boost is active and performs any bonus
 * resync flagged by the ad event. Handlers stay subscribed until Dispose is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityGenerator : MonoBehaviour
{
    public StageType StageType;

    public GameObject EntityContainer;

    /// <summary>
    /// Unscaled time of the last one-second tick; because it starts at 0, the first tick comes once
    /// a second has passed since startup.
    /// </summary>
    private float lastUpdate;
    /// <summary>
    /// The ad event sets this and Update clears it, so several ad changes within one frame lead to
    /// a single SyncBonusEntities call.
    /// </summary>
    bool _OnVideoLoadedChangedInvalidate;

    void Start()
    {
        // Looked up here as well, so the container is set even if Init is never called.
        EntityContainer = transform.Find("EntityContainer").gameObject;

        MainApp.Model.Actions.OnCreateEntity += OnCreateEntity;
        ExternalServices.AdsService.OnRewardedLoadedChangedEvent += OnRewardedLoadedChanged;
        MainApp.Model.Actions.OnEntityChanged += OnEntityChanged;
    }

    public void Init(StageType stageType)
    {
        StageType = stageType;
        EntityContainer = transform.Find("EntityContainer").gameObject;
    }

    public void Dispose()
    {
        MainApp.Model.Actions.OnCreateEntity -= OnCreateEntity;
        ExternalServices.AdsService.OnRewardedLoadedChangedEvent -= OnRewardedLoadedChanged;
        MainApp.Model.Actions.OnEntityChanged -= OnEntityChanged;
    }

    private void Update()
    {
        // realtimeSinceStartup ignores Time.timeScale, so the tick rate does not follow the time
        // scale.
        if (Time.realtimeSinceStartup - lastUpdate > 1f)
        {
            lastUpdate = Time.realtimeSinceStartup;
            OnOneSecTimer();
        }

        if (_OnVideoLoadedChangedInvalidate)
        {
            _OnVideoLoadedChangedInvalidate = false;
            SyncBonusEntities();
        }
    }


    void OnCreateEntity(EntityInstance entityInstance)
    {
        // Events for other stages, for an inactive generator, or while another stage is on screen
        // are ignored.
        if (!isActiveAndEnabled)
            return;

        if (!gameObject.activeSelf)
            return;

        if (entityInstance.StageType != StageType)
            return;

        if (MainApp.ViewModel.ActiveStage.Type != StageType)
            return;

        // A bonus entity needs a loaded rewarded video unless game data allows boosts without one;
        // otherwise the creation is dropped.
        if (entityInstance.IsBonusEntity)
        {
            if (!MainApp.Model.GameData.CanGenerateBoostWithoutRewardedVideo && !ExternalServices.AdsService.IsRewardedLoaded())
            {
                return;
            }           
        }

        MainApp.Game.CreateEgg(entityInstance, EntityContainer.transform);
    }

    void OnOneSecTimer()
    {
        // While the bonus boost lasts, each entity that can merge at that moment is tapped once
        // per second.
        if (MainApp.Model.GameData.IsBonusBoostActive)
        {
            List<StandardEntityBehaviour> allEntities = new List<StandardEntityBehaviour>();

            foreach (var entityBehaviour in EntityContainer.GetComponentsInChildren<StandardEntityBehaviour>())
            {
                allEntities.Add(entityBehaviour);
            }

            foreach (var entityBehaviour in allEntities)
            {
                // CanMerge is checked as the loop reaches each entity, after the earlier taps in
                // the same pass.
                if (MainApp.Game.CanMerge(entityBehaviour))
                {
                    MainApp.Game.TapOnEntity(entityBehaviour);
                }
            }
        }
    }

    /// <summary>
    /// Makes the bonus entities match GameData.BonusInstances. With no usable video, idle bonuses
    /// are removed. Otherwise one bonus is kept per listed type entry, extras are destroyed and
    /// missing ones are created as new eggs.
    /// </summary>
    public void SyncBonusEntities()
    {
        if (!isActiveAndEnabled)
            return;

        if (!gameObject.activeSelf)
            return;

        if (MainApp.ViewModel.ActiveStage.Type != StageType)
            return;

        var bonusBehaviours = EntityContainer.GetComponentsInChildren<BonusBase>();

        if (!MainApp.Model.GameData.CanGenerateBoostWithoutRewardedVideo && (!ExternalServices.AdsService.IsRewardedLoaded()))
        {
            foreach (var bonus in bonusBehaviours)
            {
                // Bonuses already processing are left in place.
                if (!bonus.IsProcessing)
                    Destroy(bonus.gameObject);
            }
        }
        else
        {
            // removeList collects the bonuses to keep: one per entry of bonusTypes, and no bonus
            // is matched twice.
            List<BonusBase> removeList = new List<BonusBase>();

            var stageData = MainApp.Model.GameData.GetStage(StageType);
            var bonusTypes = MainApp.Model.GameData.BonusInstances;

            // For example, types [A, A, B] with existing A1, B1 and B2 keep A1 and B1, since no
            // second A exists.
            foreach (var bonusType in bonusTypes)
            {
                foreach (var bonus in bonusBehaviours)
                {
                    if (bonus.EntityInstance.EntityType == bonusType)
                    {
                        if (!removeList.Contains(bonus))
                        {
                            removeList.Add(bonus);
                            break;
                        }
                    }
                }
            }

            // Anything not kept is destroyed whether it is processing or not; in the example that
            // is B2.
            foreach (var bonus in bonusBehaviours)
            {
                if (!removeList.Contains(bonus))
                {
                    Destroy(bonus.gameObject);
                }
            }

            // Each type entry uses up one kept bonus of that type, and each unmatched entry spawns
            // a new egg. The example therefore gains one A and ends with two A and one B.
            foreach (var bonusType in bonusTypes)
            {
                bool found = false;
                foreach (var bonus in removeList)
                {
                    if (bonus.EntityInstance.EntityType == bonusType)
                    {
                        found = true;
                        removeList.Remove(bonus);
                        break;
                    }
                }
                if (!found)
                {
                    MainApp.Game.CreateEgg(EntityInstance.Create(stageData.Type, stageData.Id, 0, bonusType, true), EntityContainer.transform);
                }
            }

            // Icons are refreshed only in this branch, after the set of bonuses is settled.
            RefreshVideoIcon();
        }

    }

    public void RefreshVideoIcon()
    {
        foreach (var bonusBehaviour in EntityContainer.GetComponentsInChildren<BonusBase>())
        {
            if (!bonusBehaviour.IsProcessing)
                bonusBehaviour.RefreshVideoIcon();
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children remain until then.
    /// </summary>
    public void Clear()
    {
        foreach (Transform child in EntityContainer.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Gives the first live entity whose id is oldEntityId the id newEntityId and re-runs its Init;
    /// any later matches stay unchanged.
    /// </summary>
    private void OnEntityChanged(StageType stageType, int oldEntityId, int newEntityId)
    {
        if (!isActiveAndEnabled)
            return;

        if (!gameObject.activeSelf)
            return;

        if (stageType != StageType)
            return;

        foreach (var entityBehaviour in EntityContainer.GetComponentsInChildren<StandardEntityBehaviour>())
        {
            if (entityBehaviour.Entity.EntityInstance.Id == oldEntityId && !entityBehaviour.Entity.isDestroyed)
            {
                entityBehaviour.Entity.EntityInstance.Id = newEntityId;
                entityBehaviour.Entity.Init(entityBehaviour.Entity.EntityInstance);
                break;
            }
        }
    }

    public void SetMainBackground(StageType stageType, int stageId)
    {
        // Both background holders are hidden first, so only the branch taken below shows one.
        transform.Find("SpriteBg").gameObject.SetActive(false);
        transform.Find("CustomBg").gameObject.SetActive(false);

        if (stageType == StageType.DEFAULT)
        {
            var customBg = transform.Find("CustomBg");
            customBg.gameObject.SetActive(true);

            // Only child 0 is removed, so at most one earlier background is expected here.
            if (customBg.childCount != 0)
                Destroy(customBg.GetChild(0).gameObject);

            var customBgName = string.Empty;

            // When UseNewCharacterDefinition is 1, stages 4 and 5 use Era4fishbg and Era5fishbg,
            // while 6 and 7 use Era4bg and Era5bg. Every other case uses Era, the id and bg, such
            // as Era2bg.
            if (MainApp.Model.GameData.UseNewCharacterDefinition == 1)
            {
                if (stageId == 4 || stageId == 5 || stageId == 6 || stageId == 7)
                {
                    if (stageId == 7)
                        customBgName = "Era5bg";
                    else if (stageId == 6)
                        customBgName = "Era4bg";
                    else
                        customBgName = "Era" + stageId + "fishbg";
                }
                else
                {
                    customBgName = "Era" + stageId + "bg";
                }
            }
            else
            {
                customBgName = "Era" + stageId + "bg";
            }

            // Loaded from Resources by path, for example Prefabs/Era5fishbg, and parented to
            // CustomBg.
            Instantiate(Resources.Load<GameObject>("Prefabs/" + customBgName), customBg);
        }
        else
        {
            var spriteBg = transform.Find("SpriteBg");
            spriteBg.gameObject.SetActive(true);

            spriteBg.position = Vector3.zero;

            spriteBg.GetComponent<SpriteRenderer>().sprite = MainApp.GetSprite(stageType, stageId, "background");

            // Stages 1 to 3 start the BackgroundMover on the shared SpriteBg, and all other stages
            // stop it.
            if (stageId == 1 || stageId == 2 || stageId == 3)
                spriteBg.GetComponent<BackgroundMover>().Init();
            else
                spriteBg.GetComponent<BackgroundMover>().Stop();
        }

    }

    /// <summary>
    /// This only sets the flag; Update performs the sync.
    /// </summary>
    void OnRewardedLoadedChanged()
    {
        _OnVideoLoadedChangedInvalidate = true;
    }
}
