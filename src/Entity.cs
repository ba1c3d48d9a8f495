/*
 * Holds a tank creature's data and sprite. Init must run before Update, because Update uses the
 * renderer that SetSprite finds. Dispose marks the creature destroyed, disables its taps and
 * movement, and destroys the object after an optional delay.
 */
using DG.Tweening;
using UnityEngine;

public class Entity : MonoBehaviour
{
    public bool isDestroyed = false;

    public EntityInstance EntityInstance;

    GameObject TutorialHand;
    GameObject EntityGraphics;
    SpriteRenderer SpriteRenderer;

    void Update()
    {
        // Lower creatures draw in front. A y of 1.25 gives order -125, and a y of -0.5 gives 50.
        SpriteRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y * 100f) * -1;
    }

    public void Init(EntityInstance entityInstance)
    {
        EntityInstance = entityInstance;
        SetSprite();
    }

    private void SetSprite()
    {
        SpriteRenderer = transform.Find("Gr").GetComponent<SpriteRenderer>();
        SpriteRenderer.sprite = MainApp.GetSprite(EntityInstance);
    }

    public void StartBornFromMergeAnimation(Vector3 position, float time)
    {
        transform.position = position;
        GetComponent<EntityMovement>().Stop();

        SpriteRenderer.color = new Color(SpriteRenderer.color.r, SpriteRenderer.color.g, SpriteRenderer.color.b, 0f);

        DOTween.ToAlpha(() => SpriteRenderer.color, x => SpriteRenderer.color = x, 1f, 0.3f).
        SetDelay(time).
        OnPlay(StartBornFromMergeAnimation_EndAnimation);
    }

    private void StartBornFromMergeAnimation_EndAnimation()
    {
        GetComponent<EntityMovement>().InitMovement();
        MainApp.Game.PlayBubblesAnimation(transform.position, EntityInstance);
    }

    public void Dispose(float delay = 0f)
    {
        isDestroyed = true;
        GetComponentInChildren<EntityBehaviour>().Dispose();
        GetComponentInChildren<EntityMovement>().Stop();

        // If the tutorial hand points at this creature, the tutorial merge action is recorded
        // before the object goes.
        if (MainApp.Game.TutorialHand.Target == transform.Find("TutorialHandHolder"))
        {
            MainApp.ViewModel.Tutorial.SetTutorialAction(Tutorial.TutorialActionEnum.Merge);
        }

        Destroy(gameObject, delay);
    }
}
