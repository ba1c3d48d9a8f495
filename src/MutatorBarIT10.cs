/*
 * Variant of the mutator button that uses serialized references; its icon previews the entity
 * after the current egg entity. Once per real-time second, Update checks whether a step is
 * affordable and records when that began. After the tutorial merge count is reached and the step
 * has stayed affordable longer than Definitions.Config.ButtonsShake, Content pulses in scale until
 * a click or a loss of affordability stops it. OnClick spends coins on a mutator step or spawns a
 * not-enough-coins label, then redraws the bar.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MutatorBarIT10 : MonoBehaviour
{
    public Transform NotEnoughCoinsHolder;
	public Transform Content;
	public Image EntityIcon;
	
	public Bar BarFg;
    private float _lastUpdate1 = 0;
	
	private void Start()
	{
		MainApp.Model.Actions.OnNewEraStarted += OnNewEraStarted;
        MainApp.ViewModel.OnActiveStageChanged += OnActiveStageChanged;
		Refresh();
	}
    
    /// <summary>
    /// Time.time when a step first became affordable; 0 means not affordable.
    /// </summary>
    private float _lastCanUpgradeTime = 0;
    private bool _isShakeAnim = false;
    private void Update()
	{
        // Affordability is polled once per real-time second; e.g. with ButtonsShake 5 and
        // affordability first seen at 12 s, pulsing starts on the first frame after 17 s.
        if (Time.realtimeSinceStartup - _lastUpdate1 > 1f)
        {
            _lastUpdate1 = Time.realtimeSinceStartup;

            var es = MainApp.ViewModel.ActiveStage;
            if (es.EggEntityId < es.MaxEntityId && es.MutatorStepPrice <= MainApp.Model.GameData.PlayerCoins)
            {
                if (_lastCanUpgradeTime <= 0)
                {
                    _lastCanUpgradeTime = Time.time;
                }
            }
            else
            {
                _lastCanUpgradeTime = 0;
                EggShakeAnimStop();
            }
        }

        // Runs every frame but starts the pulse only when none is running, so the looping tween is
        // not stacked.
        if (!_isShakeAnim && MainApp.Model.GameData.MergeEntityCounter >= Definitions.Config.TutorialFishCount)
        {
            if (_lastCanUpgradeTime > 0 && Time.time - _lastCanUpgradeTime > Definitions.Config.ButtonsShake)
                EggShakeAnim();
        }
    }
	
	private void Refresh()
	{ 
		var es = MainApp.ViewModel.ActiveStage;
		if (es.EggEntityId >= es.MaxEntityId)
		{
			gameObject.SetActive(false);
			return;
		}
		
        gameObject.SetActive(true);
        RefreshIcon();
        RefreshBar();
    }
    
	private void RefreshIcon()
	{
	    var es = MainApp.ViewModel.ActiveStage;
	    // Uses the graphics for EggEntityId + 1, the entity after the current egg.
	    EntityIcon.sprite = MainApp.GetSprite(es.Type, es.Id, es.StageEntitiesDefinition.GetGraphics(es.EggEntityId + 1));
	}
	
	private void RefreshBar()
	{
		var es = MainApp.ViewModel.ActiveStage;
		double v = es.MutatorValue;
		int m =es.StageHelper.GetMutatorMaxSteps(es.EggEntityId);
        BarFg.SetValues((float)v, m);
    }
    
	public void OnClick()
	{
        _lastCanUpgradeTime = 0;
        EggShakeAnimStop();

        Content.localPosition = Vector3.zero;
		Content.DOLocalMoveY(-2f, 0.05f).SetLoops(2, LoopType.Yoyo);
        
		var es = MainApp.ViewModel.ActiveStage;
		double p = es.MutatorStepPrice;
		int e = es.EggEntityId;
		if(p <= MainApp.Model.GameData.PlayerCoins)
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
            TintTween.Create(EntityIcon, Color.red, 0.2f, 2);
			TintTween.Create(MainApp.UI.transform.Find("MainScreen/TopBar/Coins").GetComponent<Image>(), Color.red, 0.2f, 2);
			var notEnoughCoins = Instantiate(Resources.Load<MutatorNotEnoughCoins>("Prefabs/MutatorNotEnoughCoins"), NotEnoughCoinsHolder);
			notEnoughCoins.CoinsValue = p;
            notEnoughCoins.transform.localPosition = Vector3.zero;
		}
		RefreshBar();
        MainApp.ViewModel.Tutorial.SetTutorialAction(Tutorial.TutorialActionEnum.Mutator);
	}
    
	private void OnNewEraStarted()
	{
		Refresh();
	}
	
    private void OnActiveStageChanged()
    {
        Refresh();
    }

    private void EggShakeAnim()
    {
        _isShakeAnim = true;
        Content.transform.localScale = Vector3.one;
        // Scales between 1 and 1.1 every half second and loops until EggShakeAnimStop.
        Content.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    private void EggShakeAnimStop()
    {
        _isShakeAnim = false;
        // Kills every tween on Content's transform without completing it, including a running
        // click bounce, then restores the base scale.
        Content.transform.DOKill(false);
        Content.transform.localScale = Vector3.one;
    }
}
