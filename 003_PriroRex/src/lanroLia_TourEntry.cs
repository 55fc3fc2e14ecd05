/*
 * One entry in the tour list. It shows the tour's display name and two preview images, passes a
 * selection to lanroLia_TourList by index, and can swap the previews on a random timer. A swap
 * wipes the front image's fill to empty, exchanges the two images between topImage and
 * bottomImage, then swaps which one counts as current.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class lanroLia_TourEntry : MonoBehaviour {
	
	public Text tourName;
	public Image previewImage1;
	public Image previewImage2;

	public Transform topImage;
	public Transform bottomImage;
	int tourIndex;
	lanroLia_TourList tourList;

	Image currentImage;
	Image newImage;

	bool isCurrentlySwitching;
	bool firstTime = true;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.B))
		{
			switchPicture();
		}
	}

	public void initTourEntry(lanroLia_TourList tourList, string tourName, Sprite previewSprite1, Sprite previewSprite2, int tourIndex)
	{
		this.tourList = tourList;

        if (tourName.Contains("_"))
        {
            // A name with an underscore shows the segment after the first underscore, so
            // "01_Harbour" shows "Harbour". A name of exactly "data" shows "Tutorial". Any other
            // name has "data" removed.
            this.tourName.text = tourName.Split('_')[1];
        }
        else if (tourName.Contains("data") && tourName.Length == 4)
        {
            this.tourName.text = "Tutorial";
        }
        else
        {
            this.tourName.text = tourName.Replace("data", string.Empty);
        }

		if(previewSprite1 != null)
			previewImage1.sprite = previewSprite1;
		
		if(previewSprite2 != null)
			previewImage2.sprite = previewSprite2;

		currentImage = previewImage1;
		newImage = previewImage2;

		this.tourIndex = tourIndex;
	}

	public void changeTour()
	{
		tourList.changeTour(tourIndex);
	}

	public void startSwitchingPicturesRandomly()
	{
		// Each call picks a new delay of 3 to 25 seconds and schedules itself again through
		// Invoke.
		float randomTime = Random.Range(3f, 25f);

		// The first call after starting or stopping only schedules. Swaps begin with the second
		// call.
		if(!firstTime)
		{
			switchPicture();
		}
		else
		{
			firstTime = false;
		}


		Invoke("startSwitchingPicturesRandomly", randomTime);
	}

	public void stopSwitchingPictures()
	{
		firstTime = true;
		CancelInvoke("startSwitchingPicturesRandomly");
	}

	public void switchPicture()
	{	
		if(!isCurrentlySwitching)
		{
			// Started by name with a speed of 0.6, and ignored while a swap is still running.
			StartCoroutine("swithPictureWithFillEffect", .6f);
		}
	}

	System.Collections.IEnumerator swithPictureWithFillEffect(float time)
	{
		isCurrentlySwitching = true;
		float index = 1;
		while(index >= 0)
		{
			// time is a speed, not a duration. The fill drops by 0.6 per second, so the wipe takes
			// about 1 / 0.6 ≈ 1.7 seconds.
			index -= Time.deltaTime * time;
			currentImage.fillAmount = index;
			yield return null;
		}
		currentImage.GetComponent<RectTransform>().SetParent(bottomImage);
		newImage.GetComponent<RectTransform>().SetParent(topImage);
		// The image now at the back is refilled, so it is whole when it comes to the front again.
		currentImage.fillAmount = 1;

		Image tmp = newImage;
		newImage = currentImage;
		currentImage = tmp;

		isCurrentlySwitching = false;

	}
}
