/*
 * Flies an entity in hops between random points. After the base class turn, x moves over the whole
 * leg time. Over the same time, y first overshoots to 1.2 times the target and then settles on it
 * in two half-time tweens, and the second half's completion picks the next point.
 */
using DG.Tweening;
using UnityEngine;

public class BirdMovement : EntityMovement
{
    private float Time;
    private float TweenValue2;
    private Vector3 NewPosition = new Vector3();

    public override void InitMovement()
    {
        GetNextPoint();
    }

    void MoveToNextPoint()
    {
        transform.DOKill();
        transform.DOMoveX(NewPosition.x, Time);
        transform.DOMoveY(NewPosition.y * 1.2f, Time / 2f)
            .OnComplete(MoveToNextPoint2);
    }

    void MoveToNextPoint2()
    {
        // There is no DOKill here, so the x tween started with the first half keeps running.
        transform.DOMoveY(NewPosition.y, Time / 2f)
         .OnComplete(GetNextPoint);
    }

    void GetNextPoint()
    {
        NewPosition.x = Random.Range(-2.2f, 1.6f);
        NewPosition.y = Random.Range(-1.5f, 2.6f);
        Time = EntityMovement.GetTweenTimeFromCurrentPositionToNewPosition(transform.position, NewPosition, 60f);
        AnimateRotate(NewPosition.x > transform.position.x ? -1f : 1f, MoveToNextPoint);
    }
}
