/*
 * Drives the location menu panel. The panel object is turned on once the panel control's Status
 * rises above zero and off when its Scale reaches zero. On fade in it opens the first list page,
 * using the editor list and crosshair in editor mode. On fade out it restores hotspots, crosshair,
 * imported model, drop-location mode and marker. Fading out can be blocked through
 * setAllowFadeOut, which the input panel uses while it is open.
 */
using UnityEngine;

public class lanroLia_PanelControlLocationMenuCustomizer : lanroLia_iPanoControlCustomizer
{
	public GameObject panel;

	public GameObject btnLocationMenu;

	private lanroLia_PanelControl pc;

	private lanroLia_SceneManager pano;

	private LANROLIA_MUMenu MUMenu;

	public lanroLia_MenuManager menuManager;

	private lanroLia_SceneManager sceneManager;

	private lanroLia_CameraManager camMan;

	private lanroLia_Crosshair crosshair;

	private lanroLia_MarkerControl markerControl;

	private bool iSEditor;

	private bool allowFadeOutBool = true;

	private void Awake()
	{
	}

	private void Start()
	{
		// sceneManager and pano both hold the same lanroLia_SceneManager found in the scene.
		sceneManager = Object.FindObjectOfType<lanroLia_SceneManager>();
		markerControl = GetComponentInChildren<lanroLia_MarkerControl>();
		pano = Object.FindObjectOfType<lanroLia_SceneManager>();
		MUMenu = Object.FindObjectOfType<LANROLIA_MUMenu>();
		camMan = Object.FindObjectOfType<lanroLia_CameraManager>();
		// Outside VR the panel may move vertically and is turned 180 degrees around Y.
		if (!camMan.isVRModeActiv())
		{
			GetComponent<lanroLia_PanelControl>().lockVertical = false;
			panel.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		}
	}

	private void Update()
	{
		// Together with customUpdate, this ties the panel's visibility to pc; pc stays null until
		// customStart.
		if (panel.gameObject.activeSelf && pc != null && pc.Scale <= 0f)
		{
			panel.gameObject.SetActive(value: false);
		}
	}

	public override void customStart(lanroLia_PanelControl pc)
	{
		this.pc = pc;
		crosshair = pc.crosshair;
	}

	public override void customUpdate()
	{
		if (pc.Status > 0f && !panel.gameObject.activeSelf)
		{
			panel.gameObject.SetActive(value: true);
			// Each time the panel becomes visible, the current location marker is moved to the
			// current location.
			Object.FindObjectOfType<lanroLia_CurrentLocationMarker>().setToCurrentLocation();
		}
	}

	public override void customFadeIn()
	{
		MUMenu.fadeOut();
		// The collider of btnLocationMenu is disabled here, and nothing in this class enables it
		// again.
		btnLocationMenu.GetComponent<Collider>().enabled = false;
	}

	public override void customFadeOut()
	{
		if (menuManager.isEditorMode)
		{
			sceneManager.respawnHotspots();
			sceneManager.resetCurrentLocationEditorDependendAttributes();
		}
		if (crosshair != null)
		{
			crosshair.switchCrosshairMode(lanroLia_Crosshair.crosshairType.normal);
		}
		ObjImport componentInChildren = GetComponentInChildren<ObjImport>();
		if (componentInChildren != null)
		{
			componentInChildren.destroyModel();
		}
		// The list type is static, so drop-location mode is stopped whichever instance set it.
		if (lanroLia_MenuManager.currentTypOfEditorList == lanroLia_MenuManager.TypeOfList.dropLocationList)
		{
			menuManager.stopDropLocMode();
		}
		markerControl.resetMarker();
	}

	public override Vector3 customPositionAdjustment()
	{
		// The panel is offset 3 units down, except for realtime locations, where no offset is
		// applied.
		float num = -3f;
		if (pano.getCurrentLocationType() == LocationType.realtime)
		{
			num = 0f;
		}
		return global::UnityEngine.Vector3.up * num;
	}

	public override void customFadeInBeforePanelControl()
	{
		if (LANROLIA_Editor.EditorMode)
		{
			iSEditor = true;
			if (crosshair != null)
			{
				crosshair.switchCrosshairMode(lanroLia_Crosshair.crosshairType.editor);
			}
			// In editor mode the first page shows the current editor list type; otherwise it
			// always shows locationList.
			StartCoroutine(menuManager.showFirstPage(lanroLia_MenuManager.currentTypOfEditorList, false));
		}
		else
		{
			iSEditor = false;
			if (crosshair != null)
			{
				crosshair.switchCrosshairMode(lanroLia_Crosshair.crosshairType.normal);
			}
			StartCoroutine(menuManager.showFirstPage(lanroLia_MenuManager.TypeOfList.locationList, false));
		}
	}

	public override bool allowFadeOut()
	{
		Debug.Log("is editor: " + iSEditor);
		Debug.Log("Allow Fadeout: " + allowFadeOutBool);
		return allowFadeOutBool;
	}

	public void setAllowFadeOut(bool active)
	{
		allowFadeOutBool = active;
	}

	public void recenterPosition()
	{
		GetComponent<lanroLia_PanelControl>().resetPosition();
	}

	public override void customFadedIn()
	{
	}
}
