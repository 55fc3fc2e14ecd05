/*
 * Builds a gesture sequence of right, left, right, left, each left step made with 0.75f, and calls
 * the scene manager's Next once the base class reports the sequence complete.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 
/// used for: double nodding for next slide/state setting
/// 
/// </summary>
public class lanroLia_GestureDoubleNodRight:lanroLia_ComplexGesture {

	private lanroLia_SceneManager sm;

	public override void OnInit(){


		sm = FindObjectOfType<lanroLia_SceneManager>();
		gesture = new List<lanroLia_iGesture>();
		gesture.Add(new lanroLia_GestureRight());
		gesture.Add(new lanroLia_GestureLeft(0.75f));

		gesture.Add(new lanroLia_GestureRight());
		gesture.Add(new lanroLia_GestureLeft(0.75f));
	}
	
	public override void OnGestureDone ()
	{
		Debug.Log("Next!!");
		sm.Next();
	}

}
