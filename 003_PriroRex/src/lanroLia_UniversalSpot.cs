/*
 * Drives a hotspot that reports clicks and loading through its OnBtnEvents event. init applies the
 * custom material, creates the hidden icon-changer child and hands it to the sibling
 * lanroLia_UniversalSpotEdit. It then subscribes the global event handler and raises onLoad, while
 * Command and executeSpot raise onClick. The crosshair handlers show or hide the icon changer only
 * while the edit component has set isInEditMode. setVisibility keeps the renderer and the
 * lanroLia_PanelButton in step with the chosen visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/*
Script for a universal spot. Contains different events.
 */
public class lanroLia_UniversalSpot : lanroLia_Execute ,lanroLia_ObservableCustomEvent, lanroLia_iSpot, lanroLia_Observable
{

	public Vector3 startRotation;

	int id;

	public List<lanroLia_CustomEvent> allCustomEvents;
	public float buttonDistance;
	public bool isInEditMode;
	public IconVisiblity visibility;
	public GameObject iconChangerPrefab;
	private Transform iconChange;

	public Material customMaterial;


	public override void Command()
	{
		// OnBtnEvents is raised without a null check, so it needs a subscriber, as init provides,
		// before Command runs.
		OnBtnEvents(this, lanroLia_CustomEvent.EventType.onClick);

	}

	public void enableExecution(bool enable)
	{
	}

	public void ExecuteSpot()
	{
	}

	public void setText(string text, string addInfo = "")
	{
	}

	public List<lanroLia_CustomEvent> getAllCustomEvents()
	{
		return allCustomEvents;
	}

	public void init()
	{
		if( customMaterial != null){
			GetComponent<Renderer>().material = customMaterial;
		}

		//iconchanger

		if (iconChangerPrefab != null)
		{
			iconChange = Instantiate(iconChangerPrefab).transform;
			iconChange.parent = transform;
			iconChange.localPosition = new Vector3(-7, 1, -7);
			// Zero scale keeps the icon changer invisible until OnCrosshairIncoming enlarges it in
			// edit mode.
			iconChange.localScale = new Vector3(0, 0, 0);
			iconChange.localRotation = Quaternion.identity;


			// Needs a lanroLia_UniversalSpotEdit on the same object whenever a prefab is set.
			GetComponent<lanroLia_UniversalSpotEdit>().iconChanger = iconChange.gameObject;
			iconChange.gameObject.SetActive(false);
		}

		//void to call all the events on LOAD
		OnBtnEvents += lanroLia_GlobalCustomEventScript.Instance.OnBtnEventReceived;
		OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);
	}


	public override void OnCrosshairIncoming()
	{
		if (isInEditMode && iconChange != null)
		{
			iconChange.localScale = new Vector3(0.75f, 0.75f,0.75f);
		}
	}
	/// <summary>
	/// Ramps the material alpha between 0 and 0.6 over about 0.25 seconds. At 60 fps, i grows by
	/// about 0.067 per frame, so the fade takes about 15 frames, and a fade-out ends at exactly 0.
	/// </summary>
	IEnumerator Fade(bool fadeIn)
	{
		Renderer planeRen = GetComponent<Renderer>();
		Color cPl = planeRen.material.color;
		float initA = 0.6f;
		for (float i = 0f; i <= 1f; i += Time.deltaTime / 0.25f)
		{

			// Set the proper alpha channel of this color.
			float progress = i;
			if (!fadeIn)
			{
				progress = 1.0f - i;
			}

			cPl.a = progress*initA;
			planeRen.material.color = cPl;

			yield return null;
		}
		if(!fadeIn)
		{
			cPl.a = 0;
			planeRen.material.color = cPl;
		}
	}

	public override void OnCrosshairLeaving()
	{
		if (isInEditMode && iconChange != null)
		{
			iconChange.localScale = new Vector3(0, 0, 0);
		}
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void changeVisibility(IconVisiblity visibility)
	{
		setVisibility(visibility);
	}

	public void isInteractive(bool enable)
	{
		GetComponent<lanroLia_PanelButton>().isInteractive = enable;
	}

	public void executeSpot()
	{
		Command();
	}

	public void changeIcon(string iconName)
	{
		// An empty name keeps the current material.
		if (iconName != string.Empty)
		{
			customMaterial = lanroLia_SceneManager.Instance.getIcon(iconName);
			GetComponent<Renderer>().material = customMaterial;
		}
	}

	public void setVisibility(IconVisiblity visibility)
	{
		this.visibility = visibility;
		if (visibility == IconVisiblity.Hidden)
		{
			GetComponent<Renderer>().enabled = false;
		}
		else if (visibility == IconVisiblity.Visible)
		{
			GetComponent<Renderer>().enabled = true;
			// Only Visible sets the button's minimum to 1.0; the other cases leave it unchanged.
			GetComponent<lanroLia_PanelButton>().minimum = 1.0f;
		}
		else if (visibility == IconVisiblity.OnHover)
		{
			GetComponent<Renderer>().enabled = true;
		}
		GetComponent<lanroLia_PanelButton>().Visiblity = visibility;
	}

	public int GlobalSpotID
	{
		get
		{
			return id;
		}

		set
		{
			id = value;
		}
	}

	private void DelayOnLoad()
	{
		OnBtnEvents(this, lanroLia_CustomEvent.EventType.onLoad);
	}
	
	//event to check if spot has been clicked, mostly for highlighting
	public event OnBtnEvents OnBtnEvents;
}
