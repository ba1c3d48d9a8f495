/*
 * Lets a stage's background drift slowly from side to side without end, until Stop.
 */
using DG.Tweening;
using UnityEngine;

public class BackgroundMover : MonoBehaviour
{
    private const float Distance = 0.5f;
    private const float Duration = 20f;

    public void Init()
    {
        Stop();
        transform.DOMoveX(transform.position.x + Distance, Duration)
            .SetEase(Ease.InOutQuad)
            .SetLoops(-1, LoopType.Yoyo);
    }

    public void Stop()
    {
        transform.DOKill();
    }
}
