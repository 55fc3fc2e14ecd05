/*
 * Button handlers that scroll the menu manager horizontally to one of five editor list types,
 * together with highlightTheCurrentOne, which dims every colour changer to alpha 0.3 and then
 * gives the chosen index full alpha. Start highlights index 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class lanroLia_SwitchEditorStates : MonoBehaviour
{

	public lanroLia_MenuManager menuMan;
	public lanroLia_ColorChanger[] allObjects;

	// Use this for initialization
	void Start ()
	{
		highlightTheCurrentOne (0);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void highlightTheCurrentOne (int id)
	{
		foreach (lanroLia_ColorChanger col in allObjects)
			col.setAlpha (0.3f);
		// id must be a valid index into allObjects, and Start's call with 0 needs at least one
		// entry.
		allObjects [id].setAlpha (1);
	}

	public void activateLocationType ()
	{
		menuMan.scrollHorizontalToListType (lanroLia_MenuManager.TypeOfList.editorLocationlist);
	}

	public void activateHotspotsType ()
	{
		menuMan.scrollHorizontalToListType (lanroLia_MenuManager.TypeOfList.editorHotSpotList);
	}

	public void activateSlideshowType ()
	{
		menuMan.scrollHorizontalToListType (lanroLia_MenuManager.TypeOfList.editorSlideshowList);	
	}

	public void activateSettingsType ()
	{
		menuMan.scrollHorizontalToListType (lanroLia_MenuManager.TypeOfList.editorSettingsList);
	}

	public void activateShareTourType ()
	{
		menuMan.scrollHorizontalToListType (lanroLia_MenuManager.TypeOfList.shareTourList);
	}
}
