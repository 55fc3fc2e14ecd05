using UnityEngine;

public class lanroLia_PanelControlCopyrightLauncherCustomizer : lanroLia_iPanoControlCustomizer
{
	private lanroLia_PanelControl pc;

	private cpymngrLauncher cpymngrinstance;

	public LicenseUiLauncher ccpyuiInstance;

	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadeIn()
	{
		if (!cpymngrLauncher.Get(cpymngrinstance.stt, 6) && cpymngrinstance.lcns != 0 && !cpymngrinstance.DemoMode)
		{
			ccpyuiInstance.unlockd();
		}
		else
		{
			ccpyuiInstance.lockd();
		}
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
		this.pc = pc;
	}

	public override void customUpdate()
	{
	}

	private void Start()
	{
		// The cpymngrLauncher is fetched once here, so customFadeIn must not run before Start.
		cpymngrinstance = Object.FindObjectOfType<cpymngrLauncher>();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Keypad3))
		{
			pc.fadeIn();
		}
	}

	public override void customFadedIn()
	{
	}
}
