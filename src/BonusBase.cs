/*
 * Shared base for floating bonus eggs. On start the egg is put at z = -1 and drifts 0.3 units up
 * and right in endless four-second yoyos with random start delays. Then the subclass Init runs,
 * and the ad icon is shown only when a rewarded video is required.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class BonusBase : MonoBehaviour
{
    public EntityInstance EntityInstance;

    public Transform AdIcon;

    [HideInInspector]
    public bool IsProcessing;

    void Start()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, -1);
        transform.DOMoveY(transform.position.y + 0.3f, 4f).SetLoops(-1, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.1f, 2f));
        transform.DOMoveX(transform.position.x + 0.3f, 4f).SetLoops(-1, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.1f, 2f));

        Init();

        RefreshVideoIcon();
    }

    public void RefreshVideoIcon()
    {
        AdIcon.gameObject.SetActive(MainApp.Model.GameData.CanGenerateBoostWithoutRewardedVideo == false);
    }

    protected virtual void Init() { }

    private void OnPointerUp()
    {
        OnClick();
    }

    protected virtual void OnClick() { }
}
