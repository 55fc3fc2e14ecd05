/*
 * Shows one of several menu objects, the one at currentMenu. Fade in activates it and a Scale of
 * zero deactivates it. Escape returns to menu 0, or quits the application when menu 0 is already
 * shown. changeMenu hides or fades out every menu before showing the chosen one and recording it
 * as current.
 */
using UnityEngine;
using UnityEngine.Events;

public class lanroLia_PanelControlMainMenuCustomizer : lanroLia_iPanoControlCustomizer
{
	public GameObject[] menus;

	public int startMenu;

	private int currentMenu;

	private lanroLia_SceneManager pano;

	private lanroLia_PanelControl pc;

	public UnityEvent OnEscapeInMenu;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public override void customFadeInBeforePanelControl()
	{
	}

	public override void customStart(lanroLia_PanelControl pc)
	{
		this.pc = pc;
	}

	public override void customUpdate()
	{
		if (pc.Scale <= 0f)
		{
			menus[currentMenu].gameObject.SetActive(value: false);
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Application.Quit has no effect inside the Unity editor, only in a built player.
			if (currentMenu != 0)
			{
				changeMenu(0);
			}
			else
			{
				Application.Quit();
			}
		}
	}

	public override void customFadeIn()
	{
		menus[currentMenu].gameObject.SetActive(value: true);
	}

	public override void customFadeOut()
	{
		ObjImport componentInChildren = GetComponentInChildren<ObjImport>();
		if (componentInChildren != null)
		{
			componentInChildren.destroyModel();
		}
	}

	public override Vector3 customPositionAdjustment()
	{
		// The panel is offset 2 units down.
		Vector3 result = new Vector3(0f, -2f, 0f);
		return result;
	}

	public void changeMenu(int index)
	{
		// An index at or past the end falls back to 0, e.g. 5 with three menus shows menu 0.
		if (index >= menus.Length)
		{
			index = 0;
		}
		GameObject[] array = menus;
		// Menus that carry their own lanroLia_PanelControl are faded; others are switched
		// directly.
		foreach (GameObject gameObject in array)
		{
			if (gameObject.GetComponent<lanroLia_PanelControl>() != null)
			{
				gameObject.GetComponent<lanroLia_PanelControl>().fadeOut();
			}
			else
			{
				gameObject.SetActive(value: false);
			}
		}
		if (menus[index].GetComponent<lanroLia_PanelControl>() != null)
		{
			menus[index].GetComponent<lanroLia_PanelControl>().fadeIn();
		}
		else
		{
			menus[index].SetActive(value: true);
		}
		currentMenu = index;
	}

	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadedIn()
	{
	}
}
