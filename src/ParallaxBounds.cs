/*
 * Moves child ParallaxLayer objects together, following mouse drags in the editor or the smoothed
 * accelerometer on devices. Each frame, an input delta is scaled by Speed and shrunk so that no
 * layer would leave the Width by Height box centred on the origin. It is then applied to every
 * layer, multiplied by that layer's Ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParallaxBounds : MonoBehaviour 
{
	public float Width;
	public float Height;
	public float Speed;
	
	private bool MoveEnabled;
    private float MobileAccSpeed;
	
	private Vector3 PrevMousePosition;
	private Vector3 CurrentMousePosition;
	
	private Vector3 PrevInputAcceleration;
	private Vector3 CurrentInputAcceleration;
	
	private void Start()
	{
		foreach(var layer in GetComponentsInChildren<ParallaxLayer>())
		{
			layer.transform.position = Vector3.zero;
		}
		CurrentInputAcceleration = PrevInputAcceleration = Input.acceleration;

        // Device input is scaled 100 times more than editor mouse input, and on devices movement
        // is always enabled.
        MobileAccSpeed = Application.isEditor ? 1 : 100;
        MoveEnabled = !Application.isEditor;
    }
    
	private void UpdateEditor()
	{
	    CurrentMousePosition = Input.mousePosition;
	    bool isMousePressed = Input.GetMouseButton(0);
	    if (!MoveEnabled && isMousePressed)
	    {
	        MoveEnabled = true;
	        // Resetting the previous position on press makes the first drag frame a zero delta
	        // instead of a jump.
	        PrevMousePosition = CurrentMousePosition;
	    }
	    else if (!isMousePressed)
	    {
	        MoveEnabled = false;
	    }
		Process(CurrentMousePosition - PrevMousePosition);
		PrevMousePosition = CurrentMousePosition;
	}
	
	private void UpdateGame()
	{
        // Low-pass filter: 10% of the new reading plus 90% of the running value.
        CurrentInputAcceleration = 0.1f * Input.acceleration + 0.9f * CurrentInputAcceleration;
        Process(CurrentInputAcceleration - PrevInputAcceleration);
        PrevInputAcceleration = CurrentInputAcceleration;
    }
	
	private void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (Application.isEditor)
		    UpdateEditor();
	    else
			UpdateGame();
    }
	
	private void Process(Vector3 delta)
	{
		if(MoveEnabled)
		{
			float speed = Speed / 100 * MobileAccSpeed;
			
			float tdx = delta.x * speed;
			float tdy = delta.y * speed;
			
			var layers = GetComponentsInChildren<ParallaxLayer>();
			foreach(var layer in layers)
			{
				float tdxTemp = tdx;
				float tdyTemp = tdy;
				layer.CheckConstraint(ref tdxTemp, ref tdyTemp, Width, Height);
				// Keeping the smallest clamped delta keeps every layer in bounds while all layers
				// share one delta.
				if(Mathf.Abs(tdxTemp) < Mathf.Abs(tdx))
				{
					tdx = tdxTemp;
				}
				if(Mathf.Abs(tdyTemp) < Mathf.Abs(tdy))
				{
					tdy = tdyTemp;
				}
			}
			foreach(var layer in layers)
			{
				layer.transform.Translate(tdx * layer.Ratio, tdy * layer.Ratio, 0);
			}
		}
	}
}
