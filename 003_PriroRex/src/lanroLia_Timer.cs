/*
 * Counts a TextMeshPro label down from InitialSeconds, shown as mm:ss, and invokes a callback when
 * it reaches zero. Update takes one second off whenever a counter of hundredths of a second runs
 * out, and refreshes the label every active frame. stopTimer and continueTimer pause and resume
 * without resetting the count.
 */
using System;
using UnityEngine;
using TMPro;

public class lanroLia_Timer : MonoBehaviour {
	//seconds to time until bust
	private float startSeconds = 10;
	public delegate void Callback();

	TextMeshProUGUI text;

	private int ms;
	public bool isCountDown;
	private bool active = false;
	private float seconds;
	private float miliseconds;

	private Callback currentCallback;

	private string currentTime;

	private void Awake()
	{
		text = GetComponent<TextMeshProUGUI>();
	}

	// Use this for initialization
	void Start () {
	
	}
	void OnEnable (){
		text = GetComponent<TextMeshProUGUI>();
	}

	public void startTimer(Callback callback)
	{
		Debug.Log("Start timer");
		seconds = InitialSeconds;
		active = true;
		currentCallback= callback;
	}

	public void stopTimer()
	{
		active = false;
	}
	public void continueTimer()
	{
		active = true;
	}

	public float InitialSeconds
	{
		get
		{
			return startSeconds;
		}
		set
		{
			startSeconds = value;
			seconds = startSeconds;
			FormatSeconds();
		}
	}

	private void Update()
	{
		if (active)
		{
			// Example with 10 seconds and an empty counter: the first frame already shows 9.
			// seconds reaches 0 about 9 seconds later, and the callback fires about one second
			// after that, roughly 10 seconds after the start.
			if (miliseconds <= 0)
			{				
					if (seconds <= 0)
					{
						seconds = 0;
						miliseconds = 0;
						active = false;
						if (currentCallback != null)
						{
							currentCallback.Invoke();
						}
					}
					else if (seconds >= 0)
					{
						seconds--;

						miliseconds = 100;
					}
			}	

			if (active)
			{
				miliseconds -= Time.deltaTime*100;
			}
			FormatSeconds();
		}
	}


	private void FormatSeconds()
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		// Hours are dropped: 75 seconds shows 01:15, and 3700 seconds shows 01:40.
		currentTime = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
		// The label is fetched again here so the InitialSeconds setter also works when it is
		// called before Awake.
		if (text == null)
		{
			text = GetComponent<TextMeshProUGUI>();
		}
		text.text = currentTime;
	}

	public float getTime(){
		return seconds;
	}
}
