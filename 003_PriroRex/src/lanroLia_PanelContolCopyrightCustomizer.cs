/*
 * When its panel fades in, sets ccpyuiInstance to its unlocked or locked state from the cpymngr
 * found in Start. Pressing Keypad3 fades the panel in.
 */
using UnityEngine;

public class lanroLia_PanelContolCopyrightCustomizer : lanroLia_iPanoControlCustomizer
{
	private lanroLia_PanelControl pc;

	private cpymngr cpymngrinstance;

	public LicenseUi ccpyuiInstance;

	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadeIn()
	{
		// The unlocked view needs all three: Get on stt with 6 returns false, lcns is non-zero and
		// DemoMode is off; any other combination shows the locked view.
		if (!cpymngr.Get(cpymngrinstance.stt, 6) && cpymngrinstance.lcns != 0 && !cpymngrinstance.DemoMode)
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
		cpymngrinstance = Object.FindObjectOfType<cpymngr>();
	}

	private void Update()
	{
		// pc is only set in customStart, so this relies on that call having happened.
		if (Input.GetKeyDown(KeyCode.Keypad3))
		{
			pc.fadeIn();
		}
	}

	public override void customFadedIn()
	{
	}
}
