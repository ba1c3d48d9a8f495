/*
 * The egg flies for one second from StartPosition to a random tank spot. It then spawns its
 * creature there with bubbles and removes itself.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class Egg : MonoBehaviour
{
	public static int BonusOrder;

	public EntityInstance EntityInstance;
	public Vector3 StartPosition;

	void Start()
	{
		transform.position = StartPosition;
		var targetPosition = EntityMovement.GetRandomPositionInsideEntityArea();

		if (EntityInstance.IsBonusEntity)
		{
			// The shared counter alternates bonus eggs between sides. Even counts land at x
			// between -1.5 and -0.5, odd ones between 0.5 and 1.5, all at y = 3.
			if(BonusOrder++ % 2 == 0)
				targetPosition.x = UnityEngine.Random.Range(-1.5f, -0.5f);
			else
				targetPosition.x = UnityEngine.Random.Range(0.5f, 1.5f);
			targetPosition.y = 3;
		}

		transform.DOMove(targetPosition, 1f).OnComplete(InitialAnimationEnded);
	}

	private void InitialAnimationEnded()
	{
		MainApp.PlaySound("audio/pop_egg_bubble_merge_fish");

		GameObject entity = MainApp.Game.CreateEntity(EntityInstance);
		entity.transform.position = transform.position;

		MainApp.Game.PlayBubblesAnimation(transform.position, EntityInstance);

		Destroy(gameObject);
	}
}
