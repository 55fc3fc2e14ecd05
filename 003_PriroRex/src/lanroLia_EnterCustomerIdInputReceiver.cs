/*
 * Input-panel receiver that asks for a customer ID and hands the entered text straight to
 * tourDownloadConfigurator for download. It refuses while progressText reports a running download,
 * and after a tour has been started once it shows a restart message instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class lanroLia_EnterCustomerIdInputReceiver : lanroLia_iInputPanelActivator {

	public lanroLia_InputManager inputManager;
	public lanroLia_PanelControl panelConrtolOfInputPanel;
	public lanroLia_ProgressText progressText;

	private string headline;
	private string subheadline;

	public lanroLia_TourDownloadConfigurator tourDownloadConfigurator;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void activateButton()
	{

		if (progressText.IsOneOrMoreDownloadRunning)
		{
			tourDownloadConfigurator.ErrorText.enabled = true;
			tourDownloadConfigurator.ErrorText.text = "This is not possible while a download is running.";
			return;
		}

		if (!lanroLia_TourDownloadConfigurator.StartedATourOnce)
		{
			string[] tit = { "Please enter Customer Id:" };
			string[] text = {string.Empty};
			// customerIDForGearVR is the content type handed to the panel; unlike the tour-name
			// prompt, no error text is passed.
			inputManager.init (tit, text, this, lanroLia_InputManager.typeOfContent.customerIDForGearVR);
			panelConrtolOfInputPanel.fadeIn();
		}
		else
		{
			tourDownloadConfigurator.ErrorText.enabled = true;
			tourDownloadConfigurator.ErrorText.text = "A restart is required before switching to a different customer.";
		}
	}






	public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
	{
		// No checks are made here; any content is passed on and accepted with true.
		tourDownloadConfigurator.DownloadCustomerInformation (content);
		
		return true;
	}

	public override void activateButton(string content)
	{
	}

	public override void inFadeOutCase()
	{
	}
}
