/*
 * Reports true while the headset's x acceleration is below minus the shared threshold times
 * factor, which defaults to 1.
 */
using UnityEngine;

public class lanroLia_GestureDown : lanroLia_iGesture {

	private float factor = 1;

	public lanroLia_GestureDown()
	{
		factor = 1f;
	}

	public lanroLia_GestureDown(float factor)
	{
		this.factor = factor;
	}

	bool lanroLia_iGesture.update()
	{
		float value = OVRManager.display.acceleration.x;
		return (value < -lanroLia_Gestures.treshold*factor );
	}
}
