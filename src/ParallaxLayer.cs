/*
 * Clamps a proposed parallax move so this layer stays inside a box centred on the origin.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour 
{
	public float Ratio;
    
	public void CheckConstraint(ref float x, ref float y, float boundWidth, float boundHeight)
	{
		if(transform.position.x + x * Ratio < -boundWidth / 2)
		{
			x = (-boundWidth/2 - transform.position.x) / Ratio;
		}
		if(transform.position.x + x * Ratio > boundWidth / 2)
		{
			// Converts back to unscaled units; e.g. width 10, position 4, Ratio 0.5 and x 4 would
			// reach 6, past 5, so x becomes (5 - 4) / 0.5 = 2.
			x = (boundWidth/2 - transform.position.x) / Ratio;
		}
		if(transform.position.y + y * Ratio < -boundHeight / 2)
		{
			y = (-boundHeight/2 - transform.position.y) / Ratio;
		}
		if(transform.position.y + y * Ratio > boundHeight / 2)
		{
			y = (boundHeight/2 - transform.position.y) / Ratio;
		}
	}
}
