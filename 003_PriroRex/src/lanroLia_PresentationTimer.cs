/*
 * Shows either elapsed time or, with countDown, the time left from countdownStartMinutes, as whole
 * minutes or as minutes.seconds in a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_PresentationTimer : MonoBehaviour {

	
    public bool showOnlyMinutes = true;
    public float countdownStartMinutes = 10;
	public bool countDown;
	public Text text;
	
	float timer;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		timer += Time.deltaTime;
		float timeToShow = 0;
		
		if (countDown)
		{
			// With 10 minutes set and 75 seconds elapsed this gives 525, shown as 8.45; seconds
			// are not zero-padded, so 8 minutes 5 seconds shows as 8.5.
			timeToShow = countdownStartMinutes * 60 - timer;
		}
		else
		{
			timeToShow = timer;
		}
		
		int minutes = Mathf.FloorToInt(timeToShow / 60F);
		int seconds = Mathf.FloorToInt(timeToShow % 60F);
		
		if(showOnlyMinutes)
		{
			text.text = ""+ minutes;
		}
		else
		{
			text.text = "" + minutes + "." + seconds;
		}
		
			
	}
}
