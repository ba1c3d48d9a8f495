/*
 * Wanders an animated entity between random points. The animator runs while the entity moves. It
 * is stopped during the pause in which EntityMovement.AnimateRotate turns the entity toward the
 * next point, and then the entity moves again, looping until Stop.
 */
using DG.Tweening;
using UnityEngine;

public class AnimalMovement : EntityMovement
{
    private Animator Animator;
    private Vector3 NewPosition = new Vector3();

    public override void InitMovement()
    {
        Animator = GetComponentInChildren<Animator>();
        GetNextPoint();
        MoveToNextPoint();
    }

    private void MoveToNextPoint()
    {
        Animator.enabled = true;

        transform.DOKill();

        // At speed 60, a 3-unit leg takes between 2.5 and 5 seconds.
        var waitTime = EntityMovement.GetTweenTimeFromCurrentPositionToNewPosition(transform.position, NewPosition, 60f);
        transform.DOMove(NewPosition, waitTime)
            .OnComplete(MoveToNextPointFinished);
    }

    private void MoveToNextPointFinished()
    {
        GetNextPoint();
        Animator.enabled = false;
        // A target to the right gives -1, which AnimateRotate turns into a 180-degree flip on y.
        AnimateRotate(NewPosition.x > transform.position.x ? -1f : 1f, MoveToNextPoint);
    }

    void GetNextPoint()
    {
        NewPosition.x = Random.Range(-2.2f, 1.6f);
        NewPosition.y = Random.Range(-1.5f, 2.6f);
    }

    public override void Stop()
    {
        base.Stop();
        Animator.enabled = false;
    }
}
