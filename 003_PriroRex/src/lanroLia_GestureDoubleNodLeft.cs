/*
 * Builds a four-step left, right, left, right sequence whose right steps need only 0.75 of the
 * base threshold, and calls Last on the scene manager when the sequence completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class lanroLia_GestureDoubleNodLeft: lanroLia_ComplexGesture {

	lanroLia_SceneManager sm;

	public override void OnInit()
	{
		sm = FindObjectOfType<lanroLia_SceneManager>();
		gesture = new List<lanroLia_iGesture>();
		gesture.Add(new lanroLia_GestureLeft());
		gesture.Add(new lanroLia_GestureRight(0.75f));
		gesture.Add(new lanroLia_GestureLeft());
		gesture.Add(new lanroLia_GestureRight(0.75f));
	}

	public override void OnGestureDone()
	{
		sm.Last ();
	}

}
