/*
 * Reports true while the headset's x acceleration exceeds the shared threshold times factor, which
 * defaults to 1.
 */
using UnityEngine;

public class lanroLia_GestureUp : lanroLia_iGesture {

	private float factor = 1f;

	public lanroLia_GestureUp()
	{
		factor = 1f;
	}

	public lanroLia_GestureUp(float factor)
	{
		this.factor = factor;
	}

	bool lanroLia_iGesture.update()
	{
		float value = OVRManager.display.acceleration.x;
		return (value > lanroLia_Gestures.treshold*factor);
	}
}
