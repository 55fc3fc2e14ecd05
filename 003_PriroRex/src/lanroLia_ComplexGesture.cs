/*
 * Recognises a sequence of simple motion steps held in gesture. The step at index state is polled
 * each frame; a true result advances state, and once every step has passed, OnGestureDone runs and
 * state returns to 0. Subclasses fill the list in OnInit. Update also restarts from step 0 when
 * the next step does not match within lanroLia_Gestures.timerTreshold seconds, while the
 * checkForGesture coroutine advances the same state field with no timeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class lanroLia_ComplexGesture : MonoBehaviour {



	public List<lanroLia_iGesture> gesture;

	private int state;
	private float timer;

	/// <summary>
	/// OnInit runs here and again from lanroLia_Gestures, rebuilding the list.
	/// </summary>
	void Awake()
	{
		OnInit();
	}

	void Update()
	{
		if (OVRManager.display == null || !enabled) {
			Debug.Log("Destroyed myself:"+ this.gameObject.name);
			Destroy (this);
			return;
		}

		if (state < gesture.Count)
		{
			if (gesture[state].update())
			{
				resetTimer();
				state++;
				Debug.Log("New State: "+state);
			}
			else if (state > 0)
			{
				updateTimer();
				// The timer only runs after the first step has matched, so with 0.25 a shake that
				// pauses 0.3 s between steps starts over.
				if (timer > lanroLia_Gestures.timerTreshold)
				{
					state = 0;
					Debug.Log("New State: "+state);

					resetTimer();
				}
			}
		}
		else
		{
			OnGestureDone();
			state = 0;
			Debug.Log("New State: "+state);

			resetTimer();
		}

	}
		
	private void updateTimer()
	{
		timer += Time.deltaTime;
	}
	private void resetTimer()
	{
		timer = 0;
	}

	// use this instead of update to avoid useing Update()
	public IEnumerator checkForGesture()
	{
		do
		{
			while (state < gesture.Count)
			{
				if (gesture[state].update())
				{
					state++;
				}
				yield return null;
			}

			OnGestureDone();
			state = 0;
		}
		while (true);

	}


	public virtual void OnInit()
	{
		gesture = new List<lanroLia_iGesture>();
		Debug.LogError ("Init Done, but \"OnInit\" was not implemented.");
	}

	public virtual void OnGestureDone()
	{
		Debug.LogError ("Gesture Done, but \"OnGestureDone\" was not implemented.");
	}
}
