/*
 * Moves the object by changes in a low-pass-filtered accelerometer reading, scaled by Speed and
 * clamped to ClampX and ClampY, each holding a minimum and then a maximum.
 */
using UnityEngine;

public class PhoneAccMove : MonoBehaviour 
{
	public float Speed;
	public Vector2 ClampX;
	public Vector2 ClampY;
	private Vector3 CurrentAcc = Vector3.zero;
	private Vector3 PrevAcc = Vector3.zero;
	
	private void Start() 
	{
	}
		
	private void Update() 
	{
		CurrentAcc = 0.1f * Input.acceleration + 0.9f * CurrentAcc;
		var delta = CurrentAcc - PrevAcc;
		PrevAcc = CurrentAcc;
		Vector3 pos = transform.position;
		pos.x = Mathf.Clamp(pos.x + delta.x * Speed, ClampX.x, ClampX.y);
		pos.y = Mathf.Clamp(pos.y + delta.y * Speed, ClampY.x, ClampY.y);
		transform.position = pos;
	}
}
