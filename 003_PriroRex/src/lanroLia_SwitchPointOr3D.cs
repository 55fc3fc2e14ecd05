/*
 * Cycles the scene through three views on each press of the switch3DModel button. The views are
 * point cloud only with effects off, point cloud plus model with only light, and model only with
 * all effects. Start sets up the first view.
 */
using UnityEngine;

public class lanroLia_SwitchPointOr3D : MonoBehaviour
{
	public GameObject pointCloud;

	public GameObject model3D;

	/// <summary>
	/// Always 0, 1 or 2; next wraps from 2 back to 0.
	/// </summary>
	private int currentIndex;

	private lanroLia_IndustrailCADEffects industrialCADEffect;

	public void next()
	{
		currentIndex++;
		if (currentIndex > 2)
		{
			currentIndex = 0;
		}
		if (currentIndex == 0)
		{
			industrialCADEffect.activateEffects(enable: false);
			pointCloud.SetActive(value: true);
			model3D.SetActive(value: false);
		}
		else if (currentIndex == 1)
		{
			industrialCADEffect.activateOnlyLight();
			pointCloud.SetActive(value: true);
			model3D.SetActive(value: true);
		}
		else if (currentIndex == 2)
		{
			industrialCADEffect.activateEffects(enable: true);
			pointCloud.SetActive(value: false);
			model3D.SetActive(value: true);
		}
	}

	private void Start()
	{
		// Start shows state 0 to match currentIndex's initial value. A
		// lanroLia_IndustrailCADEffects must exist in the scene, or these calls throw.
		industrialCADEffect = UnityEngine.Object.FindObjectOfType<lanroLia_IndustrailCADEffects>();
		industrialCADEffect.activateEffects(enable: false);
		pointCloud.SetActive(value: true);
		model3D.SetActive(value: false);
	}

	private void Update()
	{
		if (Input.GetButtonDown("switch3DModel"))
		{
			next();
		}
	}
}
