/*
 * Turns touches into pointer messages on 2D colliders. Each frame, every touch is raycast at its
 * world point. The hit object gets OnPointerDown when the touch begins and OnPointerUp when it
 * ends, plus OnPointerUpAsButton when it is the same object that received the down.
 */
using UnityEngine;

public class MouseEventsDispatcher : MonoBehaviour 
{
    private GameObject LastHitObject;
    
	private Camera Camera;
	
	private void Start()
	{
		// The component must sit on an object that has a Camera.
		Camera = GetComponent<Camera>();
	}
	
	private void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
        {
            // A zero direction only finds colliders lying under the touched point.
            var hit = Physics2D.Raycast(Camera.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);
            if(hit.collider)
            {
                var gameObject = hit.transform.gameObject;
                if(Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    LastHitObject = gameObject;
                    gameObject.SendMessage("OnPointerDown");
                }
                if(Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    if(LastHitObject == gameObject)
                    {
                        gameObject.SendMessage("OnPointerUpAsButton");
                    }
                    gameObject.SendMessage("OnPointerUp");
                    LastHitObject = null;
                }
            }
        }
	}
}
