/*
 * Swims an entity back and forth across the entity area. Each leg targets the opposite side edge
 * with a small vertical drift, waits for the base class turn, then moves there at speed 30, and
 * the move's completion starts the next leg. A looping tween bobs the child found as Gr up and
 * down, and Stop kills it as well.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FishMovement : EntityMovement
{
    private Vector3 NewPosition;

    public override void InitMovement()
    {
        var gr = transform.Find("Gr").gameObject;
        gr.transform.DOKill();
        gr.transform.DOLocalMoveY(0.2f, 1.5f)
            .SetLoops(-1, LoopType.Yoyo)
            .SetDelay(UnityEngine.Random.Range(0.1f, 2.0f));

        HorizontalSwimming();
    }

    public override void Stop()
    {
        base.Stop();

        var gr = transform.Find("Gr").gameObject;
        gr.transform.DOKill();

    }

    void HorizontalSwimming()
    {
        NewPosition = transform.position;

        // From x below 0 the target is 1.98 to 2.0; from x of 0 or more it is -2.0 to -1.98.
        if (NewPosition.x < 0)
        {
            NewPosition.x = EntityMovement.ENTITY_AREA_X_MAX - UnityEngine.Random.Range(0f, 0.02f);
        }
        else
        {
            NewPosition.x = EntityMovement.ENTITY_AREA_X_MIN + UnityEngine.Random.Range(0f, 0.02f);
        }

        NewPosition.y = transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f);
        // y drifts by at most 0.1 per leg and is clamped to the range -2.5 to 2.
        NewPosition.y = Mathf.Clamp(NewPosition.y, EntityMovement.ENTITY_AREA_Y_MIN, EntityMovement.ENTITY_AREA_Y_MAX);

        AnimateRotate(NewPosition.x > transform.position.x ? -1f : 1f, HorizontalSwimmingRotationFinished);
    }

    void HorizontalSwimmingRotationFinished()
    {
        try
        {
            transform.DOKill();
            var waitTime = EntityMovement.GetTweenTimeFromCurrentPositionToNewPosition(transform.position, NewPosition, 30);
            transform.DOMove(NewPosition, waitTime)
                .OnComplete(HorizontalSwimming);
        }
        catch (Exception e)
        {
            // If the move throws, the error is logged as a warning and no new move is queued, so
            // the swim loop ends here.
            ExternalServices.Applogs.Log("FishMovement.HorizontalSwimmingRotationFinished." + e.Message, e.StackTrace, LogType.Warning);
        }
    }

}
