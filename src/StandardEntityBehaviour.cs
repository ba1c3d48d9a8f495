/*
 * Handles taps and periodic coin pop-ups for a tank creature. A tap goes to the game, which
 * answers Merge or Coins. A merge disables further taps for good. A coin collection bobs the
 * creature down and back, then restores its movement and collider. Every five seconds of real
 * time, one reused coin text is moved over the creature and refreshed.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class StandardEntityBehaviour : EntityBehaviour
{
    private const int REVENUE_COUNTER_MAX = 5;

    private EntityCoinsText coinsText;
    private float lastUpdate = 0;

    public override void OnClick()
    {
        // Records how far OnClick got, so a caught exception's log entry names the last step
        // reached.
        int step = 0;

        try
        {
            if (Entity.isDestroyed) return;

            if (MainApp.UI.IsPopupActive) return;

            step = 1;
            EntityTapCommandResult tapResult = MainApp.Game.TapOnEntity(this);

            if (tapResult == EntityTapCommandResult.Merge)
            {
                step = 2;
                SetMouseEnabled(false);

                MainApp.ViewModel.Tutorial.SetTutorialAction(Tutorial.TutorialActionEnum.Merge);

                step = 3;
            }
            else if (tapResult == EntityTapCommandResult.Coins)
            {
                step = 4;
                SetMouseEnabled(false);

                step = 5;
                EntityMovement em = GetComponent<EntityMovement>();
                if (em != null) em.Stop();

                step = 6;
                // The creature moves down 0.2 units over 0.1 s and yoyos back once, 0.2 s in all.
                // The callback rechecks isDestroyed because the entity may be disposed during the
                // bounce.
                transform.DOMoveY(transform.position.y - 0.2f, 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).onComplete += () =>
                {
                    step = 7;
                    if (Entity.isDestroyed == false)
                    {
                        step = 8;
                        if (em != null) em.InitMovement();

                        step = 9;
                        SetMouseEnabled(true);
                        step = 10;
                    }
                };
            }
        }
        catch (Exception ex)
        {
            ExternalServices.Applogs.Log("StandardEntityBehaviour.OnClick." + step + "." + ex.Message, ex.StackTrace, LogType.Warning);
        }
    }

    void Update()
    {
        // REVENUE_COUNTER_MAX is both the interval in seconds and the multiplier sent to the coin
        // text. Since lastUpdate starts at 0, the first pop-up appears once more than five seconds
        // have passed since startup.
        if (Time.realtimeSinceStartup - lastUpdate > REVENUE_COUNTER_MAX)
        {
            lastUpdate = Time.realtimeSinceStartup;
            SpawnCoinsAnimation(REVENUE_COUNTER_MAX);
        }
    }
    
    void OnDisable()
    {
        Dispose();
        transform.DOKill();
    }

    private void SpawnCoinsAnimation(float multiplier)
    {
        // Created once and reused until Dispose destroys it. It is parented to the entity's
        // parent, so it does not move with the creature.
        if (coinsText == null)
        {
            coinsText = Instantiate(Resources.Load<EntityCoinsText>("Prefabs/EntityCoinsText"), Entity.transform.parent);
        }

        coinsText.transform.position = transform.position;
        coinsText.SetCoins(Entity.EntityInstance, multiplier);
    }

    public void StartMergeAnimation(Vector3 position, float time)
    {
        // Disposing first marks the entity destroyed and disables its taps, while the object lives
        // on for `time` seconds so the merge tween can finish.
        Entity.Dispose(time);

        transform.DOMove(position, time);
    }

    public override void Dispose()
    {
        base.Dispose();

        if (coinsText != null)
        {
            Destroy(coinsText.gameObject);
            coinsText = null;
        }
    }
}
