/*
 * Customizer with no behaviour of its own except a position adjustment of 5 units down; fading out
 * is always allowed.
 */
using UnityEngine;

public class lanroLia_PanelControlRecenterCustomizer : lanroLia_iPanoControlCustomizer
{
	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadedIn()
	{
	}

	public override void customFadeIn()
	{
	}

	public override void customFadeInBeforePanelControl()
	{
	}

	public override void customFadeOut()
	{
	}

	public override Vector3 customPositionAdjustment()
	{
		return Vector3.up * -5f;
	}

	public override void customStart(lanroLia_PanelControl pc)
	{
	}

	public override void customUpdate()
	{
	}
}
