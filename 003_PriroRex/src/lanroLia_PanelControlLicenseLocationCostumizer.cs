/*
 * On each fade in, hides the buying view, shows the loading view and asks the PanoramaLicenseGate
 * for panorama information, passing buyui.
 */
using UnityEngine;

public class lanroLia_PanelControlLicenseLocationCostumizer : lanroLia_iPanoControlCustomizer
{
	public cpybuyui buyui;

	private PanoramaLicenseGate pnrmunlcker;

	public GameObject loading;

	public GameObject buying;

	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadeIn()
	{
		buying.SetActive(value: false);
		loading.SetActive(value: true);
		pnrmunlcker.RequestPanoramaInformation(buyui);
	}

	public override void customFadeInBeforePanelControl()
	{
	}

	public override void customFadeOut()
	{
	}

	public override Vector3 customPositionAdjustment()
	{
		return global::UnityEngine.Vector3.zero;
	}

	public override void customStart(lanroLia_PanelControl pc)
	{
		// The gate is looked up only here, so customFadeIn depends on customStart having run
		// first.
		pnrmunlcker = Object.FindObjectOfType<PanoramaLicenseGate>();
	}

	public override void customUpdate()
	{
	}

	public override void customFadedIn()
	{
	}
}
