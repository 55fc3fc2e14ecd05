/*
 * On each fade in, activates the lanroLia_RotatableR3DModel on the same object with the values set
 * on this component: distance, look, tilt and close radii, rotation speed, model index, the r3D
 * flag and which of the three axes may rotate. The model is fetched in Start, so a fade in before
 * Start would find no model.
 */
using UnityEngine;

public class lanroLia_PanelControlRotatableCustomizer : lanroLia_iPanoControlCustomizer
{
	private lanroLia_RotatableR3DModel rotatableObj;

	public float distance;

	public float lookRadius;

	public float tiltRadius;

	public float rotationSpeed;

	public float closeRadius;

	public int modelIndex;

	public bool r3D;

	public bool allowRotX;

	public bool allowRotY;

	public bool allowRotZ;

	private void Start()
	{
		rotatableObj = GetComponent<lanroLia_RotatableR3DModel>();
	}

	public override void customStart(lanroLia_PanelControl pc)
	{
	}

	public override void customUpdate()
	{
	}

	public override void customFadeIn()
	{
		// The arguments are passed in a fixed order, so a change to activate's parameter list must
		// be matched here.
		rotatableObj.activate(distance, lookRadius, tiltRadius, rotationSpeed, closeRadius, modelIndex, r3D, allowRotX, allowRotY, allowRotZ);
	}

	public override void customFadeOut()
	{
	}

	public override Vector3 customPositionAdjustment()
	{
		return global::UnityEngine.Vector3.zero;
	}

	public override void customFadeInBeforePanelControl()
	{
	}

	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadedIn()
	{
	}
}
