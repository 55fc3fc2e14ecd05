/*
 * Panel for entering a customer ID. Show clears and opens it unless a download is running, in
 * which case only a notice is shown. PressedOkay starts the customer download for a non-empty ID
 * and hides the panel.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_CustomerIdInput : MonoBehaviour
{

	public InputField customerid;
	public GameObject childparent;
	public lanroLia_TourDownloadConfigurator tourconfig;
     

	// Use this for initialization
	void Start()
	{
		
	}

    private TouchScreenKeyboard keyboard;


	public void PressedOkay()
	{
        // The settings file is removed before the input is checked, so it is gone even when the ID
        // is empty.
        File.Delete(lanroLia_SceneManager.DataFilePath + "/settings.xml");
        var input = customerid.text;
		if (input.Length > 0)
		{
			tourconfig.DownloadCustomerInformation(input);
		}
		Hide();
	}

	public void Hide()
	{
		childparent.SetActive(false);
	}

	public void Show()
	{
        if(lanroLia_TourDownloadMenu.isDownloading)
        {
            lanroLia_UniversalUserRequest.Instance.Request(null, "Download in Progress", "It is not possible to change the customer, while a download is in progress.", null, "Okay", null);
            return;
        }

		customerid.text = string.Empty;
		childparent.SetActive(true);
    }
	void Update ()
	{

        if (keyboard != null && keyboard.done)
        {
            var input = keyboard.text;
            if (input.Length > 0)
            {
                tourconfig.DownloadCustomerInformation(input);
            }
            keyboard = null;
        }
    }
}
