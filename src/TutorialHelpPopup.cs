/*
 * Runs a looping, scripted tutorial inside a popup. Fish icons swim left and right, and an
 * animated hand first merges them in pairs three times. Next it taps a generator that respawns
 * every fish at the lowest tier. Then it taps a mutator that draws one coin per fish into a bar. A
 * full bar upgrades the generator and all fish to the second tier, and after delays Reset restarts
 * the cycle. The three tiers come from the active stage's egg entity. Pending delayed calls are
 * collected in _tweens so that Reset and HideInternal can cancel them. Most steps return early on
 * _isHidden so that callbacks still in flight stop once the popup is hidden. The merge steps index
 * fish 0 to 3, so FishImages needs at least four TutorialPopupEntity children.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHelpPopup : PopupBehaviour
{
    public Transform FishImages;
    public Image TutorialHand;
    public Transform TutorialHandContainer;
    public Image FishEggIcon;
    public Transform Mutator;
    public Transform CoinsHolder;
    public Image MutatorFishIcon;
    public Bar MutatorBar;
    public Image FakeEntityMutatorIcon;
    public Spine.Unity.SkeletonGraphic StarExplosion;
    public Spine.Unity.SkeletonGraphic StarExplosionMutator;
    public TMPro.TextMeshProUGUI Text1;
    public TMPro.TextMeshProUGUI Text2;
    public TMPro.TextMeshProUGUI Text3;
    public TutorialPopupEntityEarnedCoins TutorialPopupEntityEarnedCoinsPrefab;
    public Transform TutorialPopupEntityEarnedCoinsHolder;
    public RectTransform GeneratorEgg;
    public RectTransform MutatorEgg;

    /// <summary>
    /// Anchored x bounds for swimming. Each swim goes from the current position to the bound on the
    /// other side.
    /// </summary>
    private const int MIN_X = -200;
    private const int MAX_X = 200;

    /// <summary>
    /// Per-fish state. Position is the world position captured at initialization and is used both
    /// to restore the fish and as the generator's flight target. EntityId is the tier the fish
    /// currently shows.
    /// </summary>
    private class FishImageData
    {
        public TutorialPopupEntity Entity;
        public RectTransform RectTransform;
        public Vector3 Position;

        public int EntityId;
    }        

    private List<FishImageData> _fishData;
    /// <summary>
    /// The fish the hand is pointing at. The swim OnUpdate keeps the hand container on that fish.
    /// It is null while the hand is hidden.
    /// </summary>
    private FishImageData _tutorialHandFish;
    /// <summary>
    /// Number of merges finished in the current cycle. MergeFish uses it to pick the next pair.
    /// </summary>
    private int _mergeCount;
    /// <summary>
    /// Total length of one tap: half pressing in, half pulling back.
    /// </summary>
    private float _handAnimationDuration = 0.5f;

    private int _fishId1;
    private int _fishId2;
    private int _fishId3;

    /// <summary>
    /// Delayed calls that must not fire after a reset or hide. Fish swims are stopped separately by
    /// KillTweens.
    /// </summary>
    private List<Tween> _tweens;

    protected override void InitializeInternal()
    {
        _tutorialHandFish = null;
        _tweens = new List<Tween>();
        _fishData = new List<FishImageData>();
        // Children are collected in hierarchy order, and that order fixes which fish the merge
        // steps use.
        foreach (var fish in FishImages.GetComponentsInChildren<TutorialPopupEntity>())
        {
            _fishData.Add(new FishImageData() {
                RectTransform = fish.GetComponent<RectTransform>(),
                Entity = fish,
                Position = fish.GetComponent<RectTransform>().position
            });
        }
    }

    protected override void ShowInternal()
    {
        Reset();
    }

    protected override void HideInternal()
    {
        // The list is only created in InitializeInternal, so it is null if hiding comes first.
        if (_tweens != null)
        {
            foreach (var tween in _tweens)
            {
                tween.Kill();
            }
            _tweens = new List<Tween>();
        }
            
        ClearAllEarnedCoins();

        KillTweens();
    }

    /// <summary>
    /// Returns everything to the starting state and begins the first merge. Delayed calls are
    /// killed before the list is replaced, so calls from a previous cycle cannot fire into this
    /// one.
    /// </summary>
    private void Reset()
    {
        foreach (var tween in _tweens)
        {
            tween.Kill();
        }
        _tweens = new List<Tween>();
        KillTweens();

        HideTexts();

        ClearAllEarnedCoins();
        
        
        var stage = MainApp.ViewModel.ActiveStage;
        
        // First higher fish is the egg
        _fishId3 = MainApp.ViewModel.ActiveStage.EggEntityId;
        // Clamps the top tier to at least two above the stage's minimum, so the two tiers below it
        // stay in range. Example: minimum 10 and egg 11 give tiers 10, 11 and 12.
        if (_fishId3 < stage.StageEntitiesDefinition.GetMinId(stage.Id) + 2)
        {
            _fishId3 = stage.StageEntitiesDefinition.GetMinId(stage.Id) + 2;
        }
        _fishId2 = _fishId3 - 1;
        _fishId1 = _fishId3 - 2;
        
        StarExplosion.gameObject.SetActive(false);
        StarExplosionMutator.gameObject.SetActive(false);
        FakeEntityMutatorIcon.gameObject.SetActive(false);
        
        var fishId1Graphics = stage.StageEntitiesDefinition.GetGraphics(_fishId1);
        FishEggIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, fishId1Graphics);        
        
        var fishId2Graphics = stage.StageEntitiesDefinition.GetGraphics( _fishId2);
        MutatorFishIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, fishId2Graphics);
        
        _mergeCount = 0;
        foreach (var fishData in _fishData)
        {
            fishData.EntityId = _fishId1;
            
            // Restores the position recorded at initialization, undoing merges and generator
            // flights.
            fishData.RectTransform.position = fishData.Position;
            
            var graphics = stage.StageHelper.GetStageEntitiesDefinition().GetGraphics(fishData.EntityId);
            fishData.Entity.EntityIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, graphics);            
            fishData.RectTransform.gameObject.SetActive(true);
            
            fishData.Entity.ClearEarnedCoins();

            MoveFish(fishData);
        }
        
        // Removes coin images left under CoinsHolder by the mutator phase.
        foreach (Transform t in CoinsHolder)
        {
            Destroy(t.gameObject);
        }
        
        HideTutorialHand();
        // Shows a single price popup over each fish. With loop false, it does not repeat.
        foreach (var fishData in _fishData)
        {
            ShowFlyoutPrice(fishData, false);
        }

        // Each coin adds 1, so the upgrade starts on the fourth coin.
        MutatorBar.SetValues(0, 4);
        
        // After one second the hand merges fish 0 into fish 1.
        _tweens.Add(DelayedCall.To(1, () =>
        {
            TutorialHandMergeFish(_fishData[0], _fishData[1]);
        }));

        GlowText(Text1);
    }

    /// <summary>
    /// Stops every tween targeting the fish transforms: swims, merge flights and presses.
    /// </summary>
    private void KillTweens()
    {
        if (_fishData != null)
        {
            foreach (var fishData in _fishData)
            {
                fishData.RectTransform.DOKill();
            }
        }
    }

    /// <summary>
    /// Merges fish1 into fish2. Swims are stopped first so fish2 stays put while fish1 flies to it
    /// in 0.7 seconds.
    /// </summary>
    private void MergeFish(FishImageData fish1, FishImageData fish2)
    {
        if (_isHidden)
        {
            return;
        }

        _mergeCount += 1;

        KillTweens();

        PressButton(fish2.RectTransform);
        
        fish1.RectTransform
            .DOMove(fish2.RectTransform.position, 0.7f)
            .SetEase(Ease.Linear)
            .OnComplete(() => {

                fish1.RectTransform.gameObject.SetActive(false);

                var stage = MainApp.ViewModel.ActiveStage;
                // Raises fish2 one tier. Trace with four fish: 0 into 1 makes fish 1 tier two,
                // then 3 into 2 makes fish 2 tier two, and then 2 into 1 makes fish 1 tier three.
                if (fish2.EntityId == _fishId1)
                {
                    fish2.EntityId = _fishId2;
                }
                else if (fish2.EntityId == _fishId2)
                {
                    fish2.EntityId = _fishId3;
                }
                var graphic = stage.StageHelper.GetStageEntitiesDefinition().GetGraphics(fish2.EntityId);
                fish2.Entity.EntityIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, graphic);
                
                // Reposition all
                foreach (var fishData in _fishData)
                {
                    MoveFish(fishData);
                }
                
                // The merge count picks the next pair. After the third merge, the generator phase
                // starts one second later.
                if (_mergeCount == 1)
                {
                    TutorialHandMergeFish(_fishData[3], _fishData[2]);
                    ShowFlyoutPrice(fish2, false);
                }
                else if (_mergeCount == 2)
                {
                    TutorialHandMergeFish(_fishData[2], _fishData[1]);
                    ShowFlyoutPrice(fish2, false);
                }
                else if (_mergeCount == 3)
                {
                    _tweens.Add(DelayedCall.To(1, AnimationGenerator));
                    ShowFlyoutPrice(fish2, false);
                }
                
            });
    }

    /// <summary>
    /// Places the hand on the target fish and taps it. The merge starts at the bottom of the tap,
    /// and the hand hides once the tap ends.
    /// </summary>
    private void TutorialHandMergeFish(FishImageData fromFish, FishImageData toFish)
    {
        if (_isHidden)
        {
            return;
        }
        
        ShowTutorialHand(toFish);
        PlayTutorialHandAnimation(() => {MergeFish(fromFish, toFish);}, true);
    }

    /// <summary>
    /// Swims a fish to the opposite bound, flips the icon to face that way, and calls itself again
    /// on completion. The loop only ends when KillTweens stops it.
    /// </summary>
    private void MoveFish(FishImageData data)
    {
        if (_isHidden)
        {
            return;
        }

        float newAnchoredPosX = 0;
        Vector3 newLocalScale = data.Entity.EntityIcon
            .GetComponent<RectTransform>().localScale;

        var anchoredPos = data.RectTransform.anchoredPosition;
        // Fish on the left head to MAX_X with the icon's x scale made negative. Fish at 0 or on
        // the right head to MIN_X with a positive scale.
        if (anchoredPos.x < 0)
        {
            newAnchoredPosX = MAX_X;
            newLocalScale.x = -Mathf.Abs(newLocalScale.x);
        }
        else
        {
            newAnchoredPosX = MIN_X;
            newLocalScale.x = Mathf.Abs(newLocalScale.x);
        }

        float distance = Mathf.Abs(anchoredPos.x - newAnchoredPosX);
        // Speed is fixed, so a full 400-unit crossing takes 10 seconds. Example: from x = 0 to
        // -200 takes 200/400×10 = 5 seconds.
        float time = distance / (MAX_X - MIN_X) * 10;

        data.Entity.EntityIcon
            .GetComponent<RectTransform>().localScale = newLocalScale;

        data.RectTransform
            .DOAnchorPosX(newAnchoredPosX, time)
            .SetEase(Ease.Linear)
            .OnUpdate(() => {

                // If entity is the one touch by the tutorial hand    
                if (_tutorialHandFish == data)
                {
                    // Keeps the hand over the fish it points at while that fish swims.
                    TutorialHandContainer
                        .GetComponent<RectTransform>().position 
                            = _tutorialHandFish.RectTransform.position; 
                }
            })
            .OnComplete(() => {
                MoveFish(data);
            });
    }

    /// <summary>
    /// Spawns a floating "+coins" label over a fish. The label rises 40 units and fades out over 2
    /// seconds, then is destroyed. If loop is set, it spawns another.
    /// </summary>
    private void ShowFlyoutPrice(FishImageData data, bool loop = true)
    {
        if (_isHidden)
        {
            return;
        }

        // A looping label for a hidden fish waits 2 seconds and then shows a single label, and
        // that label does not repeat.
        if (loop && !data.RectTransform.gameObject.activeSelf)
        {
            _tweens.Add(DelayedCall.To(2, () =>
            {
                ShowFlyoutPrice(data, false);
            }));
            return;
        }

        var stage = MainApp.ViewModel.ActiveStage;
        var coins = stage.StageHelper.GetCoinsGenerate(data.EntityId, false);

        var entityEarnedCoins = Instantiate(TutorialPopupEntityEarnedCoinsPrefab, TutorialPopupEntityEarnedCoinsHolder);
        entityEarnedCoins.transform.position = data.Entity.EarnedCoinsHolder.position;
        entityEarnedCoins.Text.text = "+" + ViewModel.Format(coins);

        // Size reflects the tier: 0.8 for the lowest, 1.2 for the top and 1 for the middle.
        var scale = Vector3.one;
        if (data.EntityId == _fishId1)
        {
            scale *= 0.8f;
        }
        if (data.EntityId == _fishId3)
        {
            scale *= 1.2f;
        }
        entityEarnedCoins.transform.localScale = scale;

        entityEarnedCoins.Text.DOFade(0, 2).SetEase(Ease.InQuad);
        entityEarnedCoins.CoinsImage.DOFade(0, 2).SetEase(Ease.InQuad);

        var anchoredPos = entityEarnedCoins.transform.GetComponent<RectTransform>().anchoredPosition;
        // ClearAllEarnedCoins kills this tween without completing it, so this callback does not
        // run and the loop ends.
        entityEarnedCoins.transform.GetComponent<RectTransform>()
            .DOAnchorPosY(anchoredPos.y + 40, 2).SetEase(Ease.Linear)
            .onComplete = () =>
            {
                Destroy(entityEarnedCoins.gameObject);
                if (loop)
                {
                    ShowFlyoutPrice(data);
                }
            };
    }

    private void ShowTutorialHand(FishImageData data)
    {
        TutorialHand.gameObject.SetActive(true);

        _tutorialHandFish = data;
    }

    private void HideTutorialHand()
    {
        TutorialHand.gameObject.SetActive(false);

        _tutorialHandFish = null;
    }

    public void OnClose()
    {
        Close();
    }    

    /// <summary>
    /// Generator phase. It hides every fish and resets it to the lowest tier. Then it taps the
    /// generator once per fish, and each tap flies one fish back into view.
    /// </summary>
    private void AnimationGenerator()
    {
        if (_isHidden)
        {
            return;
        }
        
        ClearAllEarnedCoins();    
        
        GlowText(Text2);

        KillTweens();
        
        TutorialHand.gameObject.SetActive(true);

        var handStartPos = FishEggIcon.GetComponent<RectTransform>().position;

        TutorialHandContainer
            .GetComponent<RectTransform>().position = handStartPos;

        // Taps start 0.6 seconds apart (0.5, 1.1, 1.7, 2.3 with four fish). The mutator phase
        // follows one step after the last tap.
        var delay = 0.5f;
        foreach (var fishData in _fishData)
        {            
            fishData.RectTransform.gameObject.SetActive(false);
            var stage = MainApp.ViewModel.ActiveStage;
            fishData.EntityId = _fishId1;
            var graphic = stage.StageHelper.GetStageEntitiesDefinition().GetGraphics(fishData.EntityId);
            fishData.Entity.EntityIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, graphic);

            // Each foreach iteration has its own fishData variable, so each delayed tap refers to
            // its own fish.
            _tweens.Add(DelayedCall.To(delay, () =>
            {
                PlayTutorialHandAnimation(() =>
                {
                    PressButton(GeneratorEgg);
                    GenerateFishFromGenerator(fishData);
                });
            }));
            delay += _handAnimationDuration + 0.1f;
        }

        _tweens.Add(DelayedCall.To(delay, AnimationMutator));
    }

    private void GenerateFishFromGenerator(FishImageData data)
    {
        if (_isHidden)
        {
            return;
        }        

        data.RectTransform.gameObject.SetActive(true);
        data.RectTransform.position = FishEggIcon.transform.position;
        
        data.RectTransform.DOMove(data.Position, 0.3f).SetEase(Ease.Linear)
            .onComplete = () =>
            {
                MoveFish(data);
                ShowFlyoutPrice(data);
            };
    }

    /// <summary>
    /// Mutator phase. The hand glides to the mutator icon in 0.5 seconds, then taps once per fish
    /// at 0.6-second intervals starting immediately, and each tap sends that fish's coin to the
    /// bar.
    /// </summary>
    private void AnimationMutator()
    {
        if (_isHidden)
        {
            return;
        }
        
        GlowText(Text3);

        TutorialHand.gameObject.SetActive(true);
        
        var handStartPos = MutatorFishIcon.transform.position;
        
        TutorialHandContainer.transform
            .DOMove(handStartPos, 0.5f)
            .SetEase(Ease.Linear)
            .OnComplete(() => {   

                var delay = 0f;
                foreach (var fishData in _fishData)
                {
                    _tweens.Add(DelayedCall.To(delay, () =>
                    {
                        PlayTutorialHandAnimation(() =>
                        {
                            PressButton(MutatorEgg);
                            FakeCoinAnimation(fishData);
                        });
                    }));
                    delay += _handAnimationDuration + 0.1f;
                }
            });
    }

    /// <summary>
    /// Flies a coin from the fish to the mutator in 0.3 seconds, then adds one to the bar. Filling
    /// the bar triggers the upgrade.
    /// </summary>
    private void FakeCoinAnimation(FishImageData data)
    {
        if (_isHidden)
        {
            return;
        }
        
        Image coin = Instantiate(Resources.Load<Image>("Prefabs/Coin"), CoinsHolder);
        coin.transform.position = data.RectTransform.position;
        coin.transform.DOMove(Mutator.position, 0.3f)
            .SetEase(Ease.Linear)
            .OnComplete(() => {

                Destroy(coin.gameObject);

                MutatorBar.SetValues(MutatorBar.Value + 1, MutatorBar.MaxValue);
                if (MutatorBar.Value == MutatorBar.MaxValue)
                {
                    MutatorUpgradeAnimation();
                }

            });
    }    

    /// <summary>
    /// Shows the mutator's output flying into the generator. It upgrades the generator and all fish
    /// to the middle tier, then shows the top tier in the mutator, and restarts the tutorial 2.5
    /// seconds after the flight ends.
    /// </summary>
    private void MutatorUpgradeAnimation()
    {
        if (_isHidden)
        {
            return;
        }
        
        var stage = MainApp.ViewModel.ActiveStage;

        HideTutorialHand();
        
        MutatorBar.SetValues(0, MutatorBar.MaxValue);

        FakeEntityMutatorIcon.gameObject.SetActive(true);
        FakeEntityMutatorIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, stage.StageEntitiesDefinition.GetGraphics(_fishId2));

        FakeEntityMutatorIcon.transform.position = MutatorFishIcon.transform.position;
        FakeEntityMutatorIcon.transform.localScale = MutatorFishIcon.transform.localScale;
        
        MutatorFishIcon.gameObject.SetActive(false);

        var time = 0.5f;
        FakeEntityMutatorIcon.transform.DOScale(FishEggIcon.transform.localScale, time).SetEase(Ease.Linear);

        FakeEntityMutatorIcon.transform
            .DOMove(FishEggIcon.transform.position, time)
            .SetEase(Ease.Linear)
            .OnComplete(() => {

                StarExplosion.gameObject.SetActive(true);
                StarExplosion.AnimationState.SetAnimation(0, "star_explotion", false);

                FakeEntityMutatorIcon.gameObject.SetActive(false);
                // From here on, the generator icon shows the middle tier.
                FishEggIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, stage.StageEntitiesDefinition.GetGraphics(_fishId2));
                
                ClearAllEarnedCoins();
                
                // Old labels were cleared just above, and each fish now starts a looping label at
                // its new tier.
                foreach (var fishData in _fishData)
                {
                    fishData.EntityId = _fishId2;
                    fishData.Entity.EntityIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, stage.StageEntitiesDefinition.GetGraphics(fishData.EntityId));
                    ShowFlyoutPrice(fishData);
                }
                
                _tweens.Add(DelayedCall.To(0.5f, () =>
                {
                    StarExplosionMutator.gameObject.SetActive(true);
                    StarExplosionMutator.AnimationState.SetAnimation(0, "star_explotion", false);
                    
                    MutatorFishIcon.gameObject.SetActive(true);
                    MutatorFishIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, stage.StageEntitiesDefinition.GetGraphics(_fishId3));
                    
                    // Resets two seconds after the mutator shows the top tier.
                    _tweens.Add(DelayedCall.To(2, Reset));
                }));

            });
    }

    /// <summary>
    /// Plays one tap of the hand inside its container. The hand moves from local (80, -80) to (30,
    /// -30) in 0.25 seconds, runs onAction, and returns in 0.25 seconds. If hide is set, the hand
    /// hides after the return.
    /// </summary>
    private void PlayTutorialHandAnimation(Action onAction, bool hide = false)
    {
        if (_isHidden)
        {
            return;
        }
        
        // Any tap still running is killed first, and its remaining callbacks, including its
        // action, are skipped.
        TutorialHand.transform.DOKill();
                           
        var startPos = new Vector3(80, -80, 0);
        var endPos = new Vector3(30, -30, 0);

        TutorialHand.transform.localPosition = startPos;

        TutorialHand.transform
            .DOLocalMove(endPos, _handAnimationDuration / 2)
            .OnComplete(() => {
                
                onAction();
                
                TutorialHand.transform
                    .DOLocalMove(startPos, _handAnimationDuration / 2)
                    .OnComplete(() => {
                        if (hide)
                        {
                            HideTutorialHand();
                        }
                    });
            });
    }

    /// <summary>
    /// Hides all three captions and stops their glow loops, so only the caption chosen next is
    /// visible.
    /// </summary>
    private void HideTexts()
    {
        Text1.gameObject.SetActive(false);
        Text1.DOKill();
        Text2.gameObject.SetActive(false);
        Text2.DOKill();
        Text3.gameObject.SetActive(false);
        Text3.DOKill();
    }

    private void GlowText(TMPro.TextMeshProUGUI text)
    {
        HideTexts();
        
        text.gameObject.SetActive(true);    
        text.color = Color.white;
        // Fades between full and 0.7 alpha every 0.3 seconds with no end. The loop is stopped by
        // HideTexts.
        text.DOFade(0.7f, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Destroys every coin label. Their tweens are killed first, so pending completion callbacks do
    /// not restart the loops.
    /// </summary>
    private void ClearAllEarnedCoins()
    {
        foreach (var earnedCoins in TutorialPopupEntityEarnedCoinsHolder.GetComponentsInChildren<TutorialPopupEntityEarnedCoins>())
        {
            earnedCoins.transform.DOKill();
            earnedCoins.Text.DOKill();
            earnedCoins.CoinsImage.DOKill();
            Destroy(earnedCoins.gameObject);
        }
    }
    
    /// <summary>
    /// Gives a pressed feel: the element dips 5 units over 0.2 seconds and snaps back. Its other
    /// tweens are killed first, including a fish's swim.
    /// </summary>
    private void PressButton(RectTransform button)
    {
        button.DOKill();
        var pos = button.anchoredPosition;
        button.DOAnchorPosY(pos.y - 5, 0.2f).SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                button.anchoredPosition = pos;
            });
    }
    
}
