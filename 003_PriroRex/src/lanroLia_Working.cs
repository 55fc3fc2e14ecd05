/*
 * Shows a shared "working" text through a static instance that Awake sets and hides. It can also
 * poll an upload percentage every 0.2 seconds, taken from the FTP uploader or a found share tour.
 * The percentage is appended to the text until WorkIsDone stops the polling and hides the display.
 */
using UnityEngine.UI;
using System.Collections;

public class lanroLia_Working : UnityEngine.MonoBehaviour
{
	private static lanroLia_Working instance;
	public Text display;
	private string text;
	private bool showSharedPercentageFromShareTour = false;
	private lanroLia_ShareTour sharetour;

	public static void ShowWorkingIcon()
	{
		ShowWorkingIcon("Working", false);
	}

	/// <summary>
	/// By default the percentage is read from lanroLia_FTPUploader. With
	/// showSharedPercentageFromShareTour it comes from the first lanroLia_ShareTour found in the scene.
	/// </summary>
	public static void ShowWorkingIcon(string text, bool ShowPercentageFromFTPUploader = false, bool showSharedPercentageFromShareTour= false)
	{
		instance.display.text = text;
		instance.display.gameObject.SetActive(true);
		instance.showSharedPercentageFromShareTour = showSharedPercentageFromShareTour;
		if (showSharedPercentageFromShareTour)
		{
			instance.sharetour = UnityEngine.Object.FindObjectOfType<lanroLia_ShareTour>();
		}

		if ((ShowPercentageFromFTPUploader)||(showSharedPercentageFromShareTour))
		{
			instance.StartPercentageUpdate();
		}
	}

	public static void WorkIsDone()
	{
		instance.StopPercentageUpdate();
		instance.display.gameObject.SetActive(false);
	}

	public void StopPercentageUpdate()
	{
		// The coroutine is started by name so that this name-based stop can end it.
		StopCoroutine("UpdatePercentage");
	}

	public void StartPercentageUpdate()
	{
		StartCoroutine("UpdatePercentage");
	}

	IEnumerator UpdatePercentage()
	{
		
		// The text is captured once, so each update appends the percentage to the original message
		// instead of to the previous one.
		text = display.text;
		while (true)
		{ 
			yield return new UnityEngine.WaitForSeconds(0.2f);

			if (showSharedPercentageFromShareTour==false)
			{		
				// Values above 100 switch the display to the fixed finishing message.
				if (lanroLia_FTPUploader.Percentage <= 100)
				{
					instance.display.text = text + " (" + lanroLia_FTPUploader.Percentage.ToString("0.00") + "%)";
				} else
				{
					instance.display.text = "Finishing Upload";
				}
			}
			else
			{				
				if (sharetour.sharedPercentageNumber <= 100)
				{
					instance.display.text = text + " (" + sharetour.sharedPercentageNumber.ToString("0.00") + "%)";
				} else
				{
					instance.display.text = "Finishing Upload";
				}
			}

		}
	}

	void Awake()
	{
		instance = this;
		WorkIsDone();
	}
	void Update()
	{
	}
}
