/*
 * Customizes an input panel. In VR mode it locks vertical movement of its panel control. Before
 * the panel fades in it shows backgroundParent, and on fade out it hides it again and fades out
 * the input manager. While the panel is shown, the location menu customizer is told to refuse
 * fading out, and it is allowed again once this panel fades out.
 */
using UnityEngine;

public class lanroLia_InputPanelCustomizer : lanroLia_iPanoControlCustomizer
{
	public lanroLia_InputManager inputManager;

	public lanroLia_PanelControlLocationMenuCustomizer locationMenuCustomizer;

	public GameObject backgroundParent;

	private void Start()
	{
		// A lanroLia_CameraManager must exist in the scene, since its result is used without a
		// null check.
		lanroLia_CameraManager lanroLia_CameraManager2 = Object.FindObjectOfType<lanroLia_CameraManager>();
		if (lanroLia_CameraManager2.isVRModeActiv())
		{
			GetComponent<lanroLia_PanelControl>().lockVertical = true;
		}
		else
		{
			GetComponent<lanroLia_PanelControl>().lockVertical = false;
		}
	}

	public override void customFadeIn()
	{
		if (locationMenuCustomizer != null)
		{
			locationMenuCustomizer.setAllowFadeOut(active: false);
		}
	}

	public override void customFadeOut()
	{
		if (locationMenuCustomizer != null)
		{
			locationMenuCustomizer.setAllowFadeOut(active: true);
		}
		backgroundParent.SetActive(value: false);
		inputManager.fadeOut();
	}

	public override Vector3 customPositionAdjustment()
	{
		return global::UnityEngine.Vector3.zero;
	}

	public override void customStart(lanroLia_PanelControl pc)
	{
	}

	public override void customUpdate()
	{
	}

	public override void customFadeInBeforePanelControl()
	{
		backgroundParent.SetActive(value: true);
	}

	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadedIn()
	{
	}
}
