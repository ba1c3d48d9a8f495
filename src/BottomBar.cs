/*
 * Drives the bottom-bar generator button and two small image effects. BottomBar shows one of three
 * egg visuals depending on whether the bonus boost is ready, active or neither. It re-checks that
 * state about once a second, and pulses the egg when merges are waiting after an idle spell or
 * when a boost is ready. A click plays press feedback, runs the egg command and, in the normal
 * state, blocks further generation for a cooldown. Subscribed model and view-model events redraw
 * the icon and state. ImageGlowing pulses its image's scale while enabled, and ImageRotator spins
 * its transform each frame.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ImageGlowing : MonoBehaviour
{
    void OnEnable()
    {
        // Kills any running tween first so that re-enabling does not stack a second endless tween.
        GetComponent<Image>().transform.DOKill();
        // Loops forever with Yoyo, shrinking to zero over one second and growing back over the
        // next.
        GetComponent<Image>().transform.DOScale(0f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        GetComponent<Image>().transform.DOKill();
    }
}

public class ImageRotator : MonoBehaviour
{
    public float Speed;

    void Update()
    {
        // Speed is applied per frame and not scaled by deltaTime, so the spin rate follows the
        // frame rate.
        transform.Rotate(0f, 0f, Speed);
    }
}

public class BottomBar : MonoBehaviour
{
    public Image EggImage;
    public Image EggImageGlow;
    public Image FishIcon;
    public MutatorBarIT10 MutatorBar;
    public TextMeshProUGUI EggFullText;
    public Transform Content;
    public Transform EggNormal;
    public Transform EggBoostReady;
    public Transform EggBoostActive;

    /// <summary>
    /// Each state matches one child visual: EggNormal, EggBoostReady or EggBoostActive.
    /// </summary>
    private enum ButtonState
    {
        Normal,
        BoostReady,
        BoostActive,
    }

    private ButtonState _buttonState;
    private float lastUpdate1;
    /// <summary>
    /// Seconds left before a normal-state click can generate again; Update counts it down.
    /// </summary>
    private float _clickPause;
    /// <summary>
    /// Time.time of the last click, used to decide when the idle shake starts.
    /// </summary>
    private float _lastTap;
    /// <summary>
    /// Set while the pulse tweens run, so the once-a-second poll does not restart them.
    /// </summary>
    private bool _isShakeAnim = false;

    void Start()
    {
        RefreshIcon();
        SetState(ButtonState.Normal);
        EggImageGlow.gameObject.SetActive(false);
        // Starts the idle timer at scene start, so the shake does not fire at once.
        _lastTap = Time.time;

        MainApp.ViewModel.OnActiveStageChanged += Refresh;
        MainApp.ViewModel.OnBoostAnimationFinished += Refresh;
        MainApp.Model.Actions.OnMutatorEvolved += Refresh;
        MainApp.Model.Actions.OnNewEraStarted += Refresh;
    }

    void Update()
    {
        // Polls with unscaled real time, so it keeps running when timeScale is zero.
        if (Time.realtimeSinceStartup - lastUpdate1 > 1)
        {
            lastUpdate1 = Time.realtimeSinceStartup;
            RefreshState();

            if (!_isShakeAnim)
            {
                // Shakes only when the merge counter is at least 2, the player has been idle
                // longer than ButtonsShake, and the stage can still spawn.
                if (MainApp.Model.GameData.MergeEntityCounter >= 2 && Time.time - _lastTap > Definitions.Config.ButtonsShake)
                {
                    if (MainApp.ViewModel.ActiveStage.CanSpawnNewEntity(MainApp.Model.GameData.PlayerLevel))
                    {
                        EggShakeAnim();
                    }
                }

                // A ready boost triggers the shake whatever the idle time.
                if (MainApp.Model.GameData.IsBonusBoostReady)
                {
                    EggShakeAnim();
                }
            }
        }

        if (_clickPause > 0)
        {
            // The cooldown uses scaled deltaTime, unlike the poll above.
            _clickPause -= Time.deltaTime;
        }
    }

    private void RefreshState()
    {
        // The checks below give BoostReady priority over BoostActive, then Normal.
        IStageData stage = MainApp.ViewModel.ActiveStage;

        if (MainApp.Model.GameData.IsBonusBoostReady)
        {
            SetState(ButtonState.BoostReady);
        }
        else if (MainApp.Model.GameData.IsBonusBoostActive)
        {
            SetState(ButtonState.BoostActive);
        }
        else
        {
            SetState(ButtonState.Normal);
            if (stage.CanSpawnNewEntity(MainApp.Model.GameData.PlayerLevel)) {

                EggFullText.gameObject.SetActive(false);
                FishIcon.gameObject.SetActive(true);
                EggImage.material = null;
            }
            else {
                EggFullText.gameObject.SetActive(true);
                FishIcon.gameObject.SetActive(false);
                EggShakeAnimStop();
                EggImage.material = Resources.Load<Material>("Shaders/GrayscaleMaterial");
            }
        }        
    }

    public void OnClick()
    {
        EggShakeAnimStop();

        // Resets the position before the bounce so that rapid taps don't leave Content offset; it
        // moves 10 units down and back, 0.05 s each way.
        Content.transform.DOKill();
        Content.transform.localPosition = Vector3.zero;
        Content.transform.DOLocalMoveY(-10f, 0.05f).SetLoops(2, LoopType.Yoyo);

        MainApp.PlaySound("audio/tap_egg_generator");

        _lastTap = Time.time;
        // Feedback and sound still play when throttled; only the Normal state is throttled.
        if (_buttonState == ButtonState.Normal && _clickPause > 0)
        {
            return;
        }

        ExternalServices.Facebook.LogEvent("GENERATOR_STEP");

        var resultSuccess = MainApp.Model.Commands.Egg(MainApp.ViewModel.ActiveStage.Type);
        if (resultSuccess && _buttonState == ButtonState.Normal)
        {
            // The cooldown starts only after a successful normal-state generate.
            _clickPause = Definitions.Config.GeneratorGeneratesEach;

            // Dims to 0.4 alpha and fades back over the cooldown; with a 2 s cooldown, the button
            // is fully opaque again just as clicks unlock.
            var newColor = EggImage.color;
            newColor.a = 0.4f;
            EggImage.color = newColor;
            DG.Tweening.DOTween.ToAlpha(
                () => EggImage.color,
                x => EggImage.color = x,
                1,
                _clickPause
            );
        }

        // Updates at once instead of waiting for the next poll.
        RefreshState();
        MainApp.ViewModel.Tutorial.SetTutorialAction(Tutorial.TutorialActionEnum.Generator);
    }

    private void Refresh()
    {
        RefreshIcon();
        RefreshState();
    }

    private void RefreshIcon()
    {
        IStageData stage = MainApp.ViewModel.ActiveStage;
        FishIcon.sprite = MainApp.GetSprite(stage.Type, stage.Id, stage.StageHelper.GetStageEntitiesDefinition().GetGraphics(stage.EggEntityId));
    }

    private void SetState(ButtonState buttonState)
    {
        _buttonState = buttonState;

        // Hides every visual and then shows the one for the new state.
        EggNormal.gameObject.SetActive(false);
        EggBoostReady.gameObject.SetActive(false);
        EggBoostActive.gameObject.SetActive(false);

        if (_buttonState == ButtonState.Normal)
        {
            EggNormal.gameObject.SetActive(true);
        }
        else if (_buttonState == ButtonState.BoostActive)
        {
            EggBoostActive.gameObject.SetActive(true);
        }
        else if (_buttonState == ButtonState.BoostReady)
        {
            EggBoostReady.gameObject.SetActive(true);
        }
    }

    private void EggShakeAnim()
    {
        _isShakeAnim = true;

        EggNormal.transform.localScale = Vector3.one;
        // Pulses between scale 1 and 1.1, half a second each way.
        EggNormal.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        EggBoostReady.transform.localScale = Vector3.one;
        EggBoostReady.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    private void EggShakeAnimStop()
    {
        // Clearing the flag lets the next poll restart the shake.
        _isShakeAnim = false;

        EggNormal.transform.DOKill();
        EggNormal.transform.localScale = Vector3.one;

        EggBoostReady.transform.DOKill();
        EggBoostReady.transform.localScale = Vector3.one;
    }
}
