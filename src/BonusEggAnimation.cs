/*
 * Pop-out animation shared by bonus eggs. The egg grows to scale 1.2 over one second while
 * jittering 0.1 units up and down. It then kills all its tweens and calls the stored callback.
 */
using DG.Tweening;
using UnityEngine;

public class BonusEggAnimation : MonoBehaviour
{
    System.Action AnimationFinishedCallback;

    public void Play(System.Action animationFinishedCallback)
    {
        AnimationFinishedCallback = animationFinishedCallback;

        transform.DOKill();

        transform.DOScale(1.2f, 1f).
        SetEase(Ease.InOutQuad).
        OnComplete(PlayFinished);

        transform.DOLocalMoveY(transform.localPosition.y + 0.1f, 0.1f).
        SetEase(Ease.InOutQuad).
        SetLoops(-1, LoopType.Yoyo);
    }

    void PlayFinished()
    {
        transform.DOKill();

        if (AnimationFinishedCallback != null) AnimationFinishedCallback();
    }
}
