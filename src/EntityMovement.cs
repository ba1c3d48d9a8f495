/*
 * Base behaviour for moving entities. Start runs the subclass InitMovement and OnDisable runs
 * Stop. AnimateRotate gives subclasses a turn-then-continue step whose callback chains into their
 * next move. Static helpers pick random positions in the entity area and turn a distance into a
 * randomized tween duration.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class EntityMovement : MonoBehaviour
{
    public const float ENTITY_AREA_X_MIN = -2f;
    public const float ENTITY_AREA_X_MAX = 2f;
    public const float ENTITY_AREA_Y_MIN = -2.5f;
    public const float ENTITY_AREA_Y_MAX = 2f;

    private float TweenValue;
    private Action RotateCallback;

    private void Start()
    {
        InitMovement();
    }

    private void OnDisable()
    {
        Stop();
    }

    public virtual void InitMovement() { }

    public static Vector3 GetRandomPositionInsideEntityArea()
    {
        return new Vector3(UnityEngine.Random.Range(ENTITY_AREA_X_MIN, ENTITY_AREA_X_MAX),
            UnityEngine.Random.Range(ENTITY_AREA_Y_MIN, ENTITY_AREA_Y_MAX));
    }

    /// <summary>
    /// Time is distance times 100 over speed, scaled by a random factor from 0.5 to 1.0. For
    /// example, distance 3 at speed 60 gives 5, so the result is 2.5 to 5 seconds.
    /// </summary>
    public static float GetTweenTimeFromCurrentPositionToNewPosition(Vector3 oldPosition, Vector3 newPosition, float speed)
    {
        var x = newPosition.x - oldPosition.x;
        var y = newPosition.y - oldPosition.y;
        var distance = Mathf.Sqrt(x * x + y * y);

        return distance * 100 / speed * (0.5f + UnityEngine.Random.Range(0f, 0.5f));
    }

    /// <summary>
    /// Calls InitMovement at once, so movement starts from the new position; Start calls it again
    /// if it has not run yet.
    /// </summary>
    public void SetPosition(float posX, float posY)
    {
        transform.position = new Vector3(posX, posY);
        InitMovement();
    }

    public void SetPositionRandom()
    {
        transform.position = EntityMovement.GetRandomPositionInsideEntityArea();
        InitMovement();
    }

    /// <summary>
    /// Clears the callback and kills both the transform tweens and the rotation timer, so no
    /// pending step can restart movement.
    /// </summary>
    public virtual void Stop()
    {
        RotateCallback = null;
        transform.DOKill();
        DOTween.Kill(this);
    }

    /// <summary>
    /// After a 1-second delay, turns to 180 degrees on y for a negative scale or 0 otherwise, over
    /// 0.2 seconds. The callback comes from a separate 2-second timer, so movement resumes 0.8
    /// seconds after the turn ends.
    /// </summary>
    public void AnimateRotate(float scale, Action callback)
    {
        RotateCallback = callback;
        transform.DOKill();
        DOTween.Kill(this);
        transform.DOLocalRotate(new Vector3(0, scale < 0 ? 180f : 0f), 0.2f).SetDelay(1.0f);
        DOTween.To(() => TweenValue, x => TweenValue = 0f, 1f, 2)
            .SetTarget(this)
            .OnComplete(AnimateRotateFinished);
    }

    void AnimateRotateFinished()
    {
        if (RotateCallback != null)
        {
            RotateCallback();
            RotateCallback = null;
        }
    }

}
