/*
 * Reports true while the headset's y angular velocity exceeds the shared threshold times factor,
 * which defaults to 1.
 */
using UnityEngine;

public class lanroLia_GestureLeft  : lanroLia_iGesture{

	private float factor = 1f;

	public lanroLia_GestureLeft()
	{
		factor = 1f;
	}

	public lanroLia_GestureLeft(float factor)
	{
		this.factor = factor;
	}

	bool lanroLia_iGesture.update()
	{
		float value =  OVRManager.display.angularVelocity.y ;
		return (value > lanroLia_Gestures.treshold*factor );
	}
}
